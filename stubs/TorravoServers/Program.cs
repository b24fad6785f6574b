// Stand-in for the SSM, DDS, ITS, report and update servers: starts them all on 127.0.0.1.
using System;

namespace TorravoServers
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            StandInData data = StandInData.Load(StandInData.DefaultFolder);
            SsmServer ssm = new SsmServer(data);
            ssm.Start(7100);
            new DdsServer(data, ssm, 1000, 5).Start(7101);
            ItsServer its = new ItsServer(data, StandInData.DefaultFolder, ssm, 200);
            its.Start(7102);
            new HttpServer(its, StandInData.DefaultFolder).Start(7103);
            Console.WriteLine("Torravo stand-in servers on 127.0.0.1. Press Enter to stop.");
            Console.ReadLine();
            return 0;
        }
    }
}
