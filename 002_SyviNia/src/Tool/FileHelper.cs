/*
 * Loads every PNG under the Photo folder next to the program into a name-keyed bitmap cache once,
 * and hands out pictures for devices and interfaces by name. The single instance is created on
 * first access to Instance, which scans the folder before returning it, so every lookup sees a
 * filled cache. The interface-aware overload first reduces a device name to a known model prefix
 * or a fixed port picture. It then falls back to the Default image when no match exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Drawing;

namespace SyviNia.Tool
{
    public class FileHelper
    {
        /// <summary>
        /// Key of the fallback picture. Both TryGetImage overloads index it directly, so a
        /// Default.png must exist or a miss throws KeyNotFoundException.
        /// </summary>
        private const string Default = "Default";
        private static FileHelper _instanceData;
        /// <summary>
        /// The pictures are looked for in the "Photo" folder in the program's folder.
        /// </summary>
        string _path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Photo");
        /// <summary>
        /// Keys are file names without extension. Because Add rejects duplicate keys, a base name
        /// may appear only once across all subfolders.
        /// </summary>
        Dictionary<string, System.Drawing.Bitmap> _dictBitMap = new Dictionary<string, System.Drawing.Bitmap>();

        private FileHelper()
        {

        }

        private void InitDictScan()
        {
            // A missing folder leaves the cache empty, and every later lookup then misses.
            if (!Directory.Exists(_path))
            {
                return;
            }
            DirectoryInfo directory = new DirectoryInfo(_path);
            FileInfo[] files = directory.GetFiles("*.png", SearchOption.AllDirectories);
            for(int i=0;i<files.Length;i++)
            {
                _dictBitMap.Add(Path.GetFileNameWithoutExtension(files[i].FullName),new Bitmap(files[i].FullName));
            }
        }
        public static FileHelper Instance
        {
            get
            {
                if (_instanceData == null)
                {
                    _instanceData = new FileHelper();
                    _instanceData.InitDictScan();
                    return _instanceData;
                }
                return _instanceData;
            }
        }

        public Bitmap TryGetImage(InterfaceType type,string name)
        {
            // Underscores become hyphens so names match the file keys; for example, "LC3_AP_01"
            // becomes "LC3-AP-01" and then matches "LC3-AP".
            name=name.Replace('_', '-');
            if (type == InterfaceType.IT_COM)
            {
                name = "DualSerial";
            }
            else if (type == InterfaceType.IT_ETHERNET || type== InterfaceType.IT_ETHERNETIP)
            {
                name = "DualNetwork";
            }
            else if (type == InterfaceType.IT_ETHERCAT)
            {
                // Order matters because these are substring checks: DP3CL precedes DP3C and DS5C1
                // precedes DS5C, so "DS5C1-X" maps to DS5C1 rather than DS5C.
                if (name.Contains("DF3E"))
                {
                    name = "DF3E";
                }
                else if (name.Contains("DP3CL"))
                {
                    name = "DP3CL";
                }
                else if (name.Contains("DP3C"))
                {
                    name = "DP3C";
                }
                else if (name.Contains("DS5C1"))
                {
                    name = "DS5C1";
                }
                else if (name.Contains("DS5C"))
                {
                    name = "DS5C";
                }
                else if(name.Contains("LC3-AP"))
                {
                    name = "LC3-AP";
                }
                else if (name.Contains("VH5"))
                {
                    name = "VH5";
                }
                else if(name.Contains("VH6"))
                {
                    name = "VH6";
                }
				else if (name.Contains("LFC3-AP"))
				{
					name = "LFC3-AP";
				}
			}
            else if (type == InterfaceType.IT_CAN)
            {
                if (name.Contains("DF3E"))
                {
                    name = "DF3E";
                }
                else if (name.Contains("VH5"))
                {
                    name = "VH5";
                }
                else if (name.Contains("VH6"))
                {
                    name = "VH6";
                }
                else if (name.Contains("DS5N"))
                {
                    name = "DS5N";
                }

            }

            // A name left unchanged because no model matched is still tried as a key before
            // falling back to Default.
            if (_dictBitMap.ContainsKey(name) == false)
            {
                return _dictBitMap[Default];
            }
            else
            {
                return _dictBitMap[name];
            }
        }

        public Bitmap TryGetImage(string name)
        {
            name = name.Replace('_', '-');
            if (_dictBitMap.ContainsKey(name) == false)
            {
                return _dictBitMap[Default];
            }
            else
            {
                return _dictBitMap[name];
            }
        }
        /// <summary>
        /// Unlike TryGetImage, the name is used as given, with no hyphen substitution, and a miss
        /// returns null instead of the Default picture.
        /// </summary>
        public Bitmap TryGetPLCImage(string name)
        {
            if (_dictBitMap.ContainsKey(name) == false)
            {
                return null;
            }
            else
            {
                return _dictBitMap[name];
            }
        }
    }
}
