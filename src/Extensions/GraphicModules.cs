/*
 * Converts thumbnail images to and from the PNG byte arrays kept in the database blob column,
 * passing null through in both directions.
 */
using System.IO;
using System.Windows.Media.Imaging;

namespace BookmarkMemoPlayer.Extensions
{
    /// <summary>
    /// サムネイル画像とDBに保存するバイト配列の変換
    /// </summary>
    public static class GraphicModules
    {
        /// <summary>
        /// 画像をPNGのバイト配列にする。nullならnull
        /// </summary>
        public static byte[] ConvertImageToByteArray(BitmapImage image)
        {
            if (image == null)
            {
                return null;
            }
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(image));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// バイト配列から凍結した画像を作る。nullか空ならnull
        /// </summary>
        public static BitmapImage ConvertByteArrayToImage(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0)
            {
                return null;
            }
            var image = new BitmapImage();
            using (var stream = new MemoryStream(bytes))
            {
                image.BeginInit();
                // OnLoad decodes the whole stream during EndInit, so the image stays usable after
                // the using block disposes the MemoryStream.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
            }
            // A frozen image is read-only and can be used from threads other than the one that
            // created it.
            image.Freeze();
            return image;
        }
    }
}
