// Stand-in for the TV's AI picture enhancer (Tizen.TV.Multimedia.Aifw.Api.PictureEnhancer): it upscales an image
// file into another file. No enhancer exists here: RunFile writes the input unchanged to the output.
using System;
using System.IO;

namespace Tizen.TV.Multimedia.Aifw.Api
{
    public enum PictureEnhancerType { RealCUHD = 0 }

    public class PictureEnhancer
    {
        private bool initialized;

        public int Init(PictureEnhancerType type)
        {
            initialized = true;
            return 0;
        }

        public int Deinit()
        {
            initialized = false;
            return 0;
        }

        /// <summary>Writes the image in inputPath to outputPath; fails before Init or when the input is missing.</summary>
        public int RunFile(string inputPath, string outputPath)
        {
            if (!initialized || !File.Exists(inputPath))
            {
                return -1;
            }
            if (!string.Equals(Path.GetFullPath(inputPath), Path.GetFullPath(outputPath), StringComparison.Ordinal))
            {
                File.Copy(inputPath, outputPath, true);
            }
            return 0;
        }
    }
}
