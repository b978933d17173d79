/*
 * Turns a bitmap into a GDI+ Region that covers the pixels not matching a given color. It also
 * reverses the first bytes of a byte array or stream, and a second pass restores them, and it
 * reads the default values of two HKLM registry keys. The methods are static and share no state.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Interop.Runtime
{
    public class Images
    {
        public Images()
        {
        }

        /// <summary> 
        ///  从Bitmap 转换到 Region对象 
        ///  转换原理： 
        ///  -> 创建一个1个象素高的矩形（源于关于GDI中的区域的事实：矩形作为构造区域的最小构件） 
        ///  -> 从位图顶部开始一次一行地 
        ///  ---->骨架化当前行概述为矩形区域合并在一起描绘位图概述 
        /// </summary> 
        public static Region BmpRgn(Bitmap Picture, Color TransparentColor)
        {

            int Width = Picture.Width;     //位图宽 
            int Height = Picture.Height;      //位图高 
            Region rgn = new Region();    //实例对象 

            rgn.MakeEmpty();          //清空region中所有值 
            bool InRgn;              //定义当前是否在行区域中 
            Color pixelColor;          //定义当前像素颜色值 
            // r is a struct, so Union takes its current bounds and r can be reused for the next
            // run.
            Rectangle r = new Rectangle();            //定义区域矩形 
            r.Height = 1;             //矩形高 
            int y = 0;               //定义一个循环变量 
            for (y = 0; y < Height; y++)
            {
                // InRgn is true at each row start and after a transparent pixel, so it marks where
                // a new opaque run may begin. Runs never join across the end of a row.
                InRgn = true;            //默认在行区域中 

                for (int x = 0; x < Width; x++)
                {
                    //获取当前像素颜色值并赋予给pixelColor 
                    pixelColor = Picture.GetPixel(x, y);

                    //如果当前像素是透明的 
                    if (pixelColor.ToArgb() == TransparentColor.ToArgb()) 
                    {
                        //如果当前不在行区域内，那么将创建一个矩形并将其合并到region当中 
                        if (!InRgn)
                        {
                            // The run ends just before this transparent pixel. In a row O O T O O,
                            // x=2 gives width 2-0=2, which covers pixels 0 and 1.
                            r.Width = x - r.X;
                            rgn.Union(r);
                        }             
                    }       
                    else //如果当前像素不是透明的 
                    {
                        //定义当前循环的X轴开始位置及Y轴位置 
                        if (InRgn == true)
                        { 
                            r.X = x; 
                            r.Y = y; 
                        }
                        // The row's last pixel ends the run and is part of it.
                        if (x == Width - 1)
                        {
                            // x + 1 counts the last pixel itself. In O O T O O the second run
                            // starts at 3 and ends at x=4, so its width is 2. An all-transparent
                            // bitmap leaves the region empty.
                            r.Width = x + 1 - r.X;
                            rgn.Union(r);
                        }
                    } 
                      
                    //如果当前像素是透明的则InRgn置为True,否则置为False 
                    InRgn = pixelColor.ToArgb() == TransparentColor.ToArgb(); 
                } 
            }
            //返回该对象 
            return rgn; 
        }


        /// <summary> 
        /// 字节数组反转 
        /// </summary> 
        /// <param name="Image">输入byte数组</param> 
        /// <returns>字节数组</returns> 
        public static byte[] Convert(byte[] Image)
        {
            // The clone keeps every byte past the first 32 unchanged. A null input returns null.
            byte[] newImage = Image == null ? null : (byte[])Image.Clone();
            if (Image != null)
            {
                int l =32;
                if (l > Image.Length)
                    l = Image.Length;
                // Only the first l bytes are reversed: [1,2,3,4] becomes [4,3,2,1], and a 40-byte
                // array has bytes 0..31 reversed and 32..39 kept. Applying Convert twice gives
                // back the input.
                for (int i = 0; i < l; i++)
                    newImage[i] = Image[l - i - 1];
            }
            return newImage;
        }

        /// <summary> 
        /// 获取图片文件流及处理图片 
        /// </summary> 
        /// <param name="fileStream"></param> 
        public static Stream GetConvertStream(Stream fileStream)
        {
            // 图片流读成byte[]  
            byte[] imgByteArr = new byte[(int)fileStream.Length];
            fileStream.Read(imgByteArr, 0, imgByteArr.Length);
            // 字节数组反转  
            imgByteArr = Images.Convert(imgByteArr);
            // fileStream is closed here, so the caller must not use it after the call. The
            // returned MemoryStream is positioned at 0 over the converted bytes.
            fileStream.Close();
            // 把反转字节数组写到文件流  
            MemoryStream newFileStream = new MemoryStream(imgByteArr);
            return newFileStream;
        }


        public static string GetValue()
        {
            string value=string.Empty;
            try
            {
                // The key is opened read-only, so no rights to write HKLM are needed. Any failure,
                // including a missing key, is caught and gives string.Empty.
                Microsoft.Win32.RegistryKey software = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Bralano\Admin", false);
                // The empty name reads the key's default value. If that value is not a string, the
                // cast throws, which also ends in string.Empty.
                value=(string)software.GetValue("");
                software.Close();
            }
            catch (Exception er)
            {
                
            }
            return value;
        }


        public static string GetValue1()
        {
            string value = string.Empty;
            try
            {
                // Works the same as GetValue, but reads one level higher in the same registry
                // path.
                Microsoft.Win32.RegistryKey software = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Bralano", false);
                value = (string)software.GetValue("");
                software.Close();
            }
            catch (Exception er)
            {

            }
            return value;
        }

    }
}
