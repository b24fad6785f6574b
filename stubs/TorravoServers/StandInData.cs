// Stand-in for the trading servers: the accounts, products and announcements they answer from.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Common.Enums;

namespace TorravoServers
{
    /// <summary>
    /// One row of a data file, by column name.
    /// </summary>
    public class Row
    {
        public Dictionary<string, string> Fields { get; private set; }

        public Row(Dictionary<string, string> fields)
        {
            Fields = fields;
        }

        protected float Float(string name)
        {
            return float.Parse(Fields[name], CultureInfo.InvariantCulture);
        }

        protected int Int(string name)
        {
            return int.Parse(Fields[name], CultureInfo.InvariantCulture);
        }
    }

    public class Account : Row
    {
        public Account(Dictionary<string, string> f) : base(f)
        {
            Username = f["username"];
            Password = f["password"];
            CashPassword = f["cashPassword"];
            UserNO = f["userNo"];
            CanTrade = f["canTrade"] == "1";
        }

        // The passwords change in memory only.
        public string Username, Password, CashPassword, UserNO;
        public bool CanTrade;
    }

    public class Product : Row
    {
        public Product(Dictionary<string, string> f) : base(f)
        {
            Symbol = f["symbol"];
            NameCN = f["nameCN"];
            NameEN = f["nameEN"];
            DecimalNum = Int("decimals");
            Price = Float("price");
            MinPriceSpread = Float("tick");
            PriceSpread = Float("spread");
            Multiplier = Int("multiplier");
            MaxQty = Int("maxQty");
            MaxHoldQty = Int("maxHoldQty");
            MarginRate = Float("marginRate");
            DelayRate = Float("delayRate");
            Currency = f["currency"];
            Market = f["market"];
            TradeStatus = (TradeStatus)Enum.Parse(typeof(TradeStatus), f["status"]);
        }

        public string Symbol, NameCN, NameEN, Currency, Market;
        public int DecimalNum, Multiplier, MaxQty, MaxHoldQty;
        // The start price; the previous close of the quotes.
        public float Price;
        public float MinPriceSpread, PriceSpread, MarginRate, DelayRate;
        public TradeStatus TradeStatus;
    }

    /// <summary>
    /// The data files: tab-separated, '#' starts a comment line, the first other line names the
    /// columns.
    /// </summary>
    public class StandInData
    {
        public List<Account> Accounts { get; private set; }

        public List<Product> Products { get; private set; }

        public List<Row> Announcements { get; private set; }

        public static string DefaultFolder
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"); }
        }

        public static StandInData Load(string folder)
        {
            StandInData data = new StandInData();
            data.Accounts = Read(folder, "accounts.txt").Select(f => new Account(f)).ToList();
            data.Products = Read(folder, "products.txt").Select(f => new Product(f)).ToList();
            data.Announcements = Read(folder, "announcements.txt").Select(f => new Row(f)).ToList();
            return data;
        }

        public Account FindAccount(string username)
        {
            return Accounts.FirstOrDefault(a => a.Username == username);
        }

        public static List<Dictionary<string, string>> Read(string folder, string file)
        {
            List<string[]> lines = File.ReadAllLines(Path.Combine(folder, file), Encoding.UTF8)
                .Where(l => l.Trim().Length > 0 && !l.StartsWith("#"))
                .Select(l => l.Split('\t')).ToList();
            return lines.Skip(1).Select(cells => lines[0].Select((name, i) => new { name, i })
                .ToDictionary(c => c.name, c => c.i < cells.Length ? cells[c.i] : "")).ToList();
        }
    }
}
