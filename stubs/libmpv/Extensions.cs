// Stand-in for the outside library libmpv (libmpv.Extensions): the string, collection and path helpers the program calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace libmpv.Extensions
{
    public static class StringExtensions
    {
        public static readonly string Empty = string.Empty;

        public static readonly Encoding UTF8 = new UTF8Encoding(false);

        private static readonly Regex MacPattern = new Regex("^[0-9A-Fa-f]{2}(:[0-9A-Fa-f]{2}){5}$");

        public static long CurrentUnixTimestamp() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        public static string UnixTimestampToString(this long timestamp) =>
            DateTimeOffset.FromUnixTimeSeconds(timestamp).LocalDateTime.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);

        public static bool IsNullOrEmpty(this string value) => string.IsNullOrEmpty(value);

        public static bool Any(this string value) => !string.IsNullOrEmpty(value);

        public static bool IsHttp(this string value) =>
            value != null && (value.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || value.StartsWith("https://", StringComparison.OrdinalIgnoreCase));

        public static string SafeTrim(this string value, params char[] chars)
        {
            if (value == null) return Empty;
            return chars == null || chars.Length == 0 ? value.Trim() : value.Trim(chars);
        }

        public static string TrimFast(this string value) => value == null ? Empty : value.Trim();

        public static string FastToUpper(this string value) => value == null ? Empty : value.ToUpperInvariant();

        public static string UnsafeSubstring(this string value, int start, int length) => value.Substring(start, length);

        public static int IndexOfAnyArray(this string value, string[] parts, StringComparison comparison)
        {
            if (value == null || parts == null) return -1;
            foreach (string part in parts)
            {
                int index = value.IndexOf(part, comparison);
                if (index != -1) return index;
            }
            return -1;
        }

        public static bool ContainsString(this string value, string part) =>
            value != null && part != null && value.IndexOf(part, StringComparison.Ordinal) != -1;

        public static bool EqualsFast(this string value, string other) => string.Equals(value, other, StringComparison.Ordinal);

        public static string SafeFileName(this string path)
        {
            if (path.IsNullOrEmpty()) return Empty;
            string clean = path.Split('?', '#')[0].TrimEnd('/', '\\');
            int index = clean.LastIndexOfAny(new[] { '/', '\\' });
            return index == -1 ? clean : clean.Substring(index + 1);
        }

        public static string SafeExtension(this string path)
        {
            string name = path.SafeFileName();
            int index = name.LastIndexOf('.');
            return index == -1 ? Empty : name.Substring(index);
        }

        public static bool IsValidPortal(this string value) =>
            Uri.TryCreate(value.SafeTrim(), UriKind.Absolute, out Uri uri)
            && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
            && uri.Host.Any();

        public static bool IsValidMac(this string value) => value != null && MacPattern.IsMatch(value.Trim());
    }

    public static class AsyncEnumerableExtensions
    {
        public static void ForEachEnumerable<T>(this IEnumerable<T> items, Action<T> action, CancellationToken token = default)
        {
            foreach (T item in items)
            {
                if (token.IsCancellationRequested) return;
                action(item);
            }
        }

        public static void ForEachEnumerable<T>(this IEnumerable<T> items, Action<T, int> action, int startIndex, CancellationToken token = default)
        {
            int index = startIndex;
            foreach (T item in items)
            {
                if (token.IsCancellationRequested) return;
                action(item, index++);
            }
        }

        public static void ForEachEnumerable<T>(this IEnumerable items, Action<T> action, CancellationToken token = default) =>
            items.Cast<T>().ForEachEnumerable(action, token);

        public static void ForEachEnumerable(this IEnumerable items, Action<object> action, CancellationToken token = default) =>
            items.Cast<object>().ForEachEnumerable(action, token);

        public static bool AnyEnumerable<T>(this IEnumerable<T> items, Func<T, bool> predicate) => items != null && items.Any(predicate);

        public static T FirstOrDefaultEnumerable<T>(this IEnumerable items, Func<T, bool> predicate) where T : class =>
            items.OfType<T>().FirstOrDefault(predicate);

        public static int IndexOfEnumerable<T>(this IEnumerable items, Func<T, bool> predicate)
        {
            int index = 0;
            foreach (T item in items.Cast<T>())
            {
                if (predicate(item)) return index;
                index++;
            }
            return -1;
        }

        // a cancelled run stops quietly: the callers cancel it to start another and catch nothing
        public static async Task ParallelForEachAsync<T>(this IEnumerable<T> items, Func<T, Task> worker, int degree, CancellationToken token)
        {
            try
            {
                await Parallel.ForEachAsync(items.ToList(), new ParallelOptions { MaxDegreeOfParallelism = degree, CancellationToken = token },
                    async (item, _) => await worker(item).ConfigureAwait(false)).ConfigureAwait(false);
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
            }
        }

        public static async Task ForEachAsync<T>(this IEnumerable<T> items, Func<T, Task> worker)
        {
            foreach (T item in items)
            {
                await worker(item).ConfigureAwait(false);
            }
        }
    }

    public static class TimestampedPathExtensions
    {
        public static string CreateTimestampedPath(string folder, string prefix, string extension)
        {
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, prefix + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff", CultureInfo.InvariantCulture) + extension);
        }
    }
}
