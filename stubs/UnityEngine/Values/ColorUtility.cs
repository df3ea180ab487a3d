// Stand-in for UnityEngine.ColorUtility: only the members this project calls.
using System.Globalization;

namespace UnityEngine
{
    public static class ColorUtility
    {
        // Reads "#RGB", "#RGBA", "#RRGGBB" or "#RRGGBBAA". When the text does not parse, color is
        // left at its default (0,0,0,0) and the result is false.
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default(Color);
            if (string.IsNullOrEmpty(htmlString) || htmlString[0] != '#')
                return false;
            string hex = htmlString.Substring(1);
            if (hex.Length == 3 || hex.Length == 4)
            {
                var doubled = new System.Text.StringBuilder();
                foreach (char c in hex)
                    doubled.Append(c).Append(c);
                hex = doubled.ToString();
            }
            if (hex.Length == 6)
                hex += "FF";
            uint rgba;
            if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rgba))
                return false;
            color = new Color(((rgba >> 24) & 0xFF) / 255f, ((rgba >> 16) & 0xFF) / 255f, ((rgba >> 8) & 0xFF) / 255f, (rgba & 0xFF) / 255f);
            return true;
        }
    }
}
