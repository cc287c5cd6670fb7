using System;
using Microsoft.SPOT;
using Microsoft.SPOT.Presentation;
using Microsoft.SPOT.Presentation.Controls;
using Microsoft.SPOT.Presentation.Media;
using Microsoft.SPOT.Presentation.Shapes;

namespace SwimTrainer
{
    internal class Resources
    {
        [Serializable]
        internal enum BitmapResources : short
        {
            clock = 8374,
            Logo = 16403,
        }

        [Serializable]
        internal enum FontResources : short
        {
            small = 13070,
            NinaB = 18060,
        }
        [Serializable]
        internal enum StringResources : short
        {
            String1 = 1228,
        }

        private static System.Resources.ResourceManager manager;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (manager == null)
                {
                    manager = new System.Resources.ResourceManager("SwimTrainer.Resources", typeof(Resources).Assembly);
                }
                return manager;
            }
        }

        internal static Bitmap GetBitmap(Resources.BitmapResources id)
        {
            return (Bitmap)ResourceUtility.GetObject(ResourceManager, id);
        }

        internal static Font GetFont(Resources.FontResources id)
        {
            return (Font)ResourceUtility.GetObject(ResourceManager, id);
        }

        internal static string GetString(Resources.StringResources id)
        {
            return (string)ResourceUtility.GetObject(ResourceManager, id);
        }
    }
}
