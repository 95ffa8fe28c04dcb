/*
 * Loads web images as frozen BitmapImages off the UI thread. Non-HTTP addresses and failed
 * downloads get a shared fallback image. Download buffers the response, decodes it fully and
 * freezes the result.
 */
using libmpv.Extensions;
using System;
using System.IO;
using System.Net.Http;
using System.Net.Security;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

internal static partial class ImageExtensions
{
  public static readonly BitmapImage FallbackImage = new BitmapImage(new Uri(StringResolver.ResolveString(2108075563), UriKind.Absolute));
  private static readonly int BufferSize = 81920;

  // frozen, so the fallback made on a download thread can be shown on the UI thread
  static ImageExtensions()
  {
    ImageExtensions.FallbackImage.Freeze();
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public static async Task<BitmapImage> LoadImageAsync(this string url, CancellationToken token)
  {
    ImageUrlSource source = new ImageUrlSource();
    source.Url = url;
    // Non-HTTP addresses never reach the network and get the fallback at once.
    if (!source.Url.IsHttp())
      return ImageExtensions.FallbackImage;
    // The token only stops a task that has not started, so a running download cannot be cancelled.
    return await Task.Run(source.Download, token);
  }

  [Serializable]
  private sealed class ImageCertificateCache
  {
    public static RemoteCertificateValidationCallback ValidationCallback;
    public static readonly ImageCertificateCache Instance = new ImageCertificateCache();
  }

  private sealed partial class ImageUrlSource
  {
    public string Url;

    public BitmapImage Download()
    {
      try
      {
        using (HttpClient client = new HttpClient())
        using (Stream stream = client.GetStreamAsync(this.Url).Result)
        {
          // The body is buffered so that decoding does not depend on the network stream, which is
          // disposed when the method returns.
          MemoryStream memory = new MemoryStream();
          stream.CopyTo(memory, ImageExtensions.BufferSize);
          memory.Position = 0;
          BitmapImage image = new BitmapImage();
          image.BeginInit();
          // OnLoad decodes everything at EndInit, so the memory stream is not read again
          // afterwards.
          image.CacheOption = BitmapCacheOption.OnLoad;
          image.StreamSource = memory;
          image.EndInit();
          image.Freeze();
          return image;
        }
      }
      catch
      {
        return ImageExtensions.FallbackImage;
      }
    }
  }
}
