/*
 * Checks that ImageByte turns a bitmap into bytes and back with its size and pixel colours kept,
 * and that it refuses bytes that hold no image.
 */
using System;
using System.Drawing;
using Individuation;
using Xunit;

public class ImageByteTests
{
    [Fact]
    public void ImageRoundTripsThroughBytes()
    {
        Bitmap bmp = new Bitmap(3, 2);
        bmp.SetPixel(0, 0, Color.Red);
        bmp.SetPixel(2, 1, Color.Blue);
        byte[] photo = null;
        ImageByte.ImageToByteArray(ref photo, bmp);
        Image back = null;
        ImageByte.ByteArrayToImage(photo, ref back);
        Bitmap b = (Bitmap)back;
        Assert.Equal(bmp.Size, b.Size);
        Assert.Equal(Color.Red.ToArgb(), b.GetPixel(0, 0).ToArgb());
        Assert.Equal(Color.Blue.ToArgb(), b.GetPixel(2, 1).ToArgb());
    }

    [Fact]
    public void BytesThatAreNoImageThrow()
    {
        Image img = null;
        // Three arbitrary bytes are in no image format, so the conversion must throw.
        Assert.ThrowsAny<Exception>(() => ImageByte.ByteArrayToImage(new byte[] { 1, 2, 3 }, ref img));
    }
}
