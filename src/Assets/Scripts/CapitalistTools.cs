/*
 * Reads and writes the game's saved values as files under Application.persistentDataPath, and
 * formats money for display. Plain values are stored as their text, one file each, and
 * per-industry values sit in a folder named after the industry. Loaders give a default when the
 * file is missing. Business, manager and upgrade states are XML files, one per asset name.
 * MoneyTools.LoadScales must run before any formatting, because the scale names start unset.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using BigNumber;

namespace CapitalistTools
{
    //One value a file under Application.persistentDataPath
    static class SaveFiles
    {
        /// <summary>
        /// A missing file gives the fallback text; either way the caller parses the result.
        /// </summary>
        public static string Load(string file, string fallback)
        {
            string path = Path.Combine(Application.persistentDataPath, file);
            return File.Exists(path) ? File.ReadAllText(path) : fallback;
        }

        public static void Save(string file, object value)
        {
            string path = Path.Combine(Application.persistentDataPath, file);
            // The directory is created because industry values sit in subfolders; CreateDirectory
            // does nothing if the folder already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The stored text is what the loaders parse back, so a bool is written as True or
            // False and a time as its tick count.
            File.WriteAllText(path, value.ToString());
        }
    }

    public static class MoneyTools
    {
        /// <summary>
        /// This stays null until LoadScales runs, and until then ScaleIndex throws a
        /// NullReferenceException.
        /// </summary>
        static string[] scales;

        public static void LoadScales()
        {
            scales = new[] { "", "K", "M", "B", "T", "Qa", "Qi", "S", "Sp", "O", "N", "D" };
        }

        //How many thousands the number is scaled down by
        static int ScaleIndex(StdBigNumber number)
        {
            // Counts whole groups of three digits after the first one, capped at the last scale:
            // 1234567 has 7 digits, and (7 − 1) / 3 = 2 selects M.
            return Math.Min((number.ToString().Length - 1) / 3, scales.Length - 1);
        }

        public static string GetFormatedMoneyText(StdBigNumber number)
        {
            string digits = number.ToString();
            int scaled = ScaleIndex(number) * 3;
            // A number below 1000 is shown whole, with no decimals.
            if (scaled == 0)
            {
                return digits;
            }
            // Keeps the leading digits plus two truncated decimals: for 1234567, scaled is 6,
            // which gives "1" + "." + "23", shown by GetMoneyText as $1.23M.
            return digits.Substring(0, digits.Length - scaled) + "." + digits.Substring(digits.Length - scaled, 2);
        }

        public static string GetScaleName(StdBigNumber number)
        {
            return scales[ScaleIndex(number)];
        }

        public static string GetMoneyText(StdBigNumber number)
        {
            return "$" + GetFormatedMoneyText(number) + GetScaleName(number);
        }

        public static StdBigNumber LoadMoney(string industry)
        {
            // An industry that was never saved starts with 1 in money.
            return new StdBigNumber(SaveFiles.Load(industry + "/Money", "1"));
        }

        public static void SaveMoney(StdBigNumber money, string industry)
        {
            SaveFiles.Save(industry + "/Money", money);
        }
    }

    public static class MenuTools
    {
        public static StdBigNumber LoadMoney() { return new StdBigNumber(SaveFiles.Load("TotalMoney", "0")); }
        public static void SaveMoney(StdBigNumber total) { SaveFiles.Save("TotalMoney", total); }

        public static StdBigNumber LoadSessionMoney(string industry) { return new StdBigNumber(SaveFiles.Load(industry + "/SessionMoney", "0")); }
        public static void SaveSessionMoney(StdBigNumber money, string industry) { SaveFiles.Save(industry + "/SessionMoney", money); }

        public static StdBigNumber LoadMultiplyer() { return new StdBigNumber(SaveFiles.Load("Multiplyer", "1")); }
        public static void SaveMultiplyer(StdBigNumber multiplyer) { SaveFiles.Save("Multiplyer", multiplyer); }

        public static StdBigNumber LoadCoins() { return new StdBigNumber(SaveFiles.Load("Coins", "0")); }
        public static void SaveCoins(StdBigNumber coins) { SaveFiles.Save("Coins", coins); }

        public static StdBigNumber LoadInvested(string industry) { return new StdBigNumber(SaveFiles.Load(industry + "/Invested", "0")); }
        public static void SaveInvested(StdBigNumber investors, string industry) { SaveFiles.Save(industry + "/Invested", investors); }

        /// <summary>
        /// An industry stays closed until True is saved for it; bool.Parse reads back the text that
        /// bool.ToString wrote.
        /// </summary>
        public static bool LoadIndustry(string industry) { return bool.Parse(SaveFiles.Load(industry + "/Open", "False")); }
        public static void SaveIndustry(bool open, string industry) { SaveFiles.Save(industry + "/Open", open); }
    }

    public static class TimeTools
    {
        //The industry's last save; nothing saved means nothing earned while away
        public static DateTime LoadTime(string industry)
        {
            // The file holds DateTime.Now.Ticks, so reading it back gives the same local time.
            return new DateTime(long.Parse(SaveFiles.Load(industry + "/Time", DateTime.Now.Ticks.ToString())));
        }

        public static void SaveTime(string industry) { SaveFiles.Save(industry + "/Time", DateTime.Now.Ticks); }

        //End of the 2x ad boost
        public static DateTime LoadTime2() { return new DateTime(long.Parse(SaveFiles.Load("Time2", "0"))); }
        /// <summary>
        /// Only the ticks are stored; with nothing saved, LoadTime2 gives tick 0, which is
        /// DateTime.MinValue.
        /// </summary>
        public static void SaveTime2(DateTime end) { SaveFiles.Save("Time2", end.Ticks); }
    }

    //Business, manager and upgrade states as XML, a file per asset name
    public static class States
    {
        static string StatePath(string folder, string name, string industry)
        {
            // For example: <persistentDataPath>/Stores/BusinessStates/<name>.xml.
            return Path.Combine(Application.persistentDataPath, industry, folder, name + ".xml");
        }

        static T Load<T>(string folder, string name, string industry) where T : class
        {
            string path = StatePath(folder, name, industry);
            // A missing file gives null so that each loader chooses its own default.
            if (!File.Exists(path))
            {
                return null;
            }
            using (var stream = File.OpenRead(path))
            {
                // XmlSerializer needs public types with parameterless constructors; it fills their
                // public fields.
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        public static void Save<T>(T state, string folder, string name, string industry)
        {
            string path = StatePath(folder, name, industry);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // File.Create overwrites any earlier save.
            using (var stream = File.Create(path))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, state);
            }
        }

        public static BusinessState LoadBusinessState(string name, string industry)
        {
            // There is no default here: a business that was never saved gives null, which is left
            // to the caller.
            return Load<BusinessState>("BusinessStates", name, industry);
        }

        public static ManagerState LoadManagerState(string name, string industry)
        {
            // A manager that was never saved starts not hired, and an upgrade starts locked.
            return Load<ManagerState>("ManagerStates", name, industry) ?? new ManagerState();
        }

        public static UpgradeState LoadUpgradeState(string name, string industry)
        {
            return Load<UpgradeState>("UpgradeStates", name, industry) ?? new UpgradeState();
        }
    }
}
