// Stand-in for the SSM, DDS, ITS, report and update servers: starts them all on 127.0.0.1.
using System;

namespace TorravoServers
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 7100;
            StandInData data = StandInData.Load(StandInData.DefaultFolder);
            SsmServer ssm = new SsmServer(data);
            ssm.Start(port);
            new DdsServer(data, ssm, 1000, 5).Start(port + 1);
            ItsServer its = new ItsServer(data, StandInData.DefaultFolder, ssm, 200);
            its.Start(port + 2);
            new HttpServer(its, StandInData.DefaultFolder).Start(port + 3);
            Console.WriteLine("Torravo stand-in servers on 127.0.0.1. Press Enter to stop.");
            Console.ReadLine();
            return 0;
        }
    }
}
