/*
 * Converts System.Drawing images to and from byte arrays with ImageConverter, handing results back
 * through ref parameters; ImageToByteArray only forwards to ImageToByte.
 */
using System.Runtime.CompilerServices;
using System.Drawing;

namespace Individuation {
	public class ImageByte
	{
		#region ImageToByteArray
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ImageToByteArray(ref byte[] photo, Image iphoto)
		{
			ImageByte.ImageToByte(ref photo, iphoto);
		}
		#endregion

		#region ImageToByte
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ImageToByte(ref byte[] photo, Image image)
		{
			ImageConverter converter = new ImageConverter();

			// The caller's previous array is replaced by the newly produced one.
			photo = (byte[])converter.ConvertTo(image, typeof(byte[]));
		}
		#endregion

		#region ByteArrayToImage	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ByteArrayToImage(byte[] photo, ref Image iphoto)
		{
			ImageConverter converter = new ImageConverter();

			// The bytes must hold an image format that ImageConverter can read.
			iphoto = (Image)converter.ConvertFrom(photo);
		}
		#endregion
	}
}
