/*
 * Contract that exposes an image as a settable byte array.
 */
namespace IxtaVan.Core.Plugin;

public interface IImageBytesProvider
{
    byte[] ImageSourceBytes { get; set; }
}
