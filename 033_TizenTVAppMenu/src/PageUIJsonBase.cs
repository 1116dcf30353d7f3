using System;
using System.Text.Json;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Base for PageUIJson
    /// </summary>
    internal class PageUIJsonBase
    {
        /// <summary>
        /// Width
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// Height
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// To String
        /// </summary>
        public override string ToString()
        {
            // Serializes the runtime type, so subclass properties are included in the output.
            return JsonSerializer.Serialize(this);
        }


        /// <summary>
        /// Equals
        /// </summary>
        public override bool Equals(object obj)
        {
            // Only Width and Height are compared, so two pages of different subclasses with the
            // same size count as equal from this level.
            if (obj is PageUIJsonBase param)
            {
                if (this?.Width == param?.Width)
                {
                    if (this?.Height == param?.Height)
                    {
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Get Hash Code
        /// </summary>
        public override int GetHashCode()
        {
            // Falls back to reference hashing, so equal objects can hash differently and should
            // not be used as dictionary keys by value.
            return base.GetHashCode();
        }
    }
}
