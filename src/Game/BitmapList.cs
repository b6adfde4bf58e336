/*
 * Loads one picture per enemy entry from PNG files named by index and keeps them in a read-only
 * collection built on the first read of Array. Later reads return the same cached collection.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;
using System.Collections.ObjectModel;

namespace Moe_Dun.Game
{
    static class BitmapList
    {
        static ReadOnlyCollection<BitmapImage> array;
        internal static ReadOnlyCollection<BitmapImage> Array
        {
            get
            {
                if (array == null)
                {
                    BitmapImage[] tmp = new BitmapImage[EnemyData.Array.Count];
                    for (int i = 0; i < tmp.Length; i++)
                    {
                        string path = "画像/Enemy" + i + ".png";
                        // A missing file leaves null at that index, so the collection still has
                        // one slot per enemy. For example, if Enemy3.png is absent, slot 3 is
                        // null.
                        if (File.Exists(path))
                        {
                            using (FileStream fs = File.Open(path, FileMode.Open, FileAccess.Read))
                            {
                                tmp[i] = new BitmapImage();
                                tmp[i].BeginInit();
                                // OnLoad decodes the whole image during EndInit, so the bitmap
                                // stays usable after the using block closes the stream.
                                tmp[i].CacheOption = BitmapCacheOption.OnLoad;
                                tmp[i].StreamSource = fs;
                                tmp[i].EndInit();
                                tmp[i].Freeze();
                            }
                        }
                    }
                    array = new ReadOnlyCollection<BitmapImage>(tmp);
                }
                return array;
            }
        }
    }
}
