using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using belreren.Classes;
using belreren.Config;
using libmpv.Json;
using Newtonsoft.Json;

/// <summary>
/// Keeps the accounts in info.txt in the settings folder
/// </summary>
public static class AccountStore
{
    /// <summary>
    /// Guards every read-modify-write of the file so two changes cannot lose each other's edits.
    /// The lock is reentrant, so ChangeAccounts can call GetAccounts while holding it.
    /// </summary>
    private static readonly object FileLock = new object();

    private static string FilePath => Path.Combine(SettingsMng.ConfigFolder, "info.txt");

    /// <summary>
    /// All stored accounts, in the order they were added
    /// </summary>
    public static List<Account> GetAccounts()
    {
        lock (FileLock)
        {
            // A missing file, or one holding JSON null, gives an empty list, so callers never get
            // null.
            return File.Exists(FilePath) ? JsonParser.FromJson<List<Account>>(File.ReadAllText(FilePath)) ?? new List<Account>() : new List<Account>();
        }
    }

    public static void SaveAccount(Account account)
    {
        ChangeAccounts(accounts => accounts.Add(account));
    }

    /// <summary>
    /// Replaces the stored account equal to account with update
    /// </summary>
    public static void UpdateAccount(Account account, Account update)
    {
        // If no stored account matches, IndexOf returns -1 and the indexer throws before anything
        // is written, so the file stays unchanged.
        ChangeAccounts(accounts => accounts[IndexOf(accounts, account)] = update);
    }

    public static void DeleteAccount(Account account)
    {
        ChangeAccounts(accounts => accounts.RemoveAt(IndexOf(accounts, account)));
    }

    private static int IndexOf(List<Account> accounts, Account account)
    {
        // Matches on all six fields, so an account edited elsewhere since it was read is not
        // found. With duplicates, only the first one is affected.
        return accounts.FindIndex(x => x.Name == account.Name && x.Poster == account.Poster && x.Address == account.Address
            && x.Mac == account.Mac && x.Username == account.Username && x.Password == account.Password);
    }

    private static void ChangeAccounts(Action<List<Account>> change)
    {
        lock (FileLock)
        {
            List<Account> accounts = GetAccounts();
            change(accounts);
            Directory.CreateDirectory(SettingsMng.ConfigFolder);
            // The whole list is rewritten each time; there is no partial update.
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(accounts, Formatting.Indented));
        }
    }

    /// <summary>
    /// Loads a poster file, null when it is missing
    /// </summary>
    public static async Task<BitmapImage> LoadImageAsync(string path)
    {
        if (!File.Exists(path)) return null;
        byte[] data = await File.ReadAllBytesAsync(path);
        BitmapImage image = new BitmapImage();
        image.BeginInit();
        // OnLoad decodes the image during EndInit. Freezing it lets an image built on a pool
        // thread be assigned to a UI element.
        image.CacheOption = BitmapCacheOption.OnLoad;
        image.StreamSource = new MemoryStream(data);
        image.EndInit();
        image.Freeze();
        return image;
    }
}
