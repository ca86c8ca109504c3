/*
 * Holds three application colors in one shared instance that is created on first use and exposes
 * them through static properties. Every static getter and setter first creates that instance if it
 * is still missing, so any of them can be called first and the defaults from the private
 * constructor apply until a setter overwrites a value. The Color properties read and write the
 * stored fields. The matching *HexString properties pass the same field through ColorToHexString
 * to give the color as six uppercase hex digits.
 */
using System;

namespace GarnoNix.Scribe.Business
{
    internal sealed class ColorPreferences
    {
        /// <summary>
        /// Private, so the only instance is the one the static accessors create. It starts from the
        /// default colors set below.
        /// </summary>
        private ColorPreferences() 
        { 
            // The default color selections.
            _topMenu = System.Drawing.Color.Blue;

            // Through ColorToHexString this gives 003399. The even row color below gives FCF8CD.
            _selectedItem = System.Drawing.Color.FromArgb(0, 51, 153);

            _evenRow = System.Drawing.Color.FromArgb(252, 248, 205);
        }

        private System.Drawing.Color _topMenu;
        private System.Drawing.Color _selectedItem;
        private System.Drawing.Color _evenRow;

        /// <summary>
        /// The shared instance behind every static property. It stays null until the first accessor
        /// runs.
        /// </summary>
        private static ColorPreferences _colorPreferences;

        internal static System.Drawing.Color Default
        {
            get
            {
                if (_colorPreferences == null)
                {
                    _colorPreferences = new ColorPreferences();
                }
                return _colorPreferences._topMenu;
            }
            set
            {
                if (_colorPreferences == null)
                {
                    _colorPreferences = new ColorPreferences();
                }
                _colorPreferences._topMenu = value;
            }
        }

        /// <summary>
        /// Read-only. It reflects any value assigned through Default, because both read the same
        /// _topMenu field.
        /// </summary>
        internal static string DefaultHexString
        {
            get 
            {
                if (_colorPreferences == null)
                {
                    _colorPreferences = new ColorPreferences();
                }
                return ColorToHexString(_colorPreferences._topMenu);
            }
        }

        internal static System.Drawing.Color HighlightedItem
        {
            get 
            {
                if (_colorPreferences == null)
                {
                    _colorPreferences = new ColorPreferences();
                }
                return _colorPreferences._selectedItem;
            }
            set
            {
                if (_colorPreferences == null)
                {
                    _colorPreferences = new ColorPreferences();
                }
                _colorPreferences._selectedItem = value;
            }
        }

        internal static string HighlightedHexString
        {
            get
            {
                if (_colorPreferences == null)
                {
                    _colorPreferences = new ColorPreferences();
                }
                return ColorToHexString(_colorPreferences._selectedItem);
            }
        }

        internal static System.Drawing.Color EvenRow
        {
            get 
            {
                if (_colorPreferences == null)
                {
                    _colorPreferences = new ColorPreferences();
                }
                return _colorPreferences._evenRow;
            }
            set
            {
                if (_colorPreferences == null)
                {
                    _colorPreferences = new ColorPreferences();
                }
                _colorPreferences._evenRow = value;
            }
        }

        internal static string EvenRowHexString
        {
            get
            {
                if (_colorPreferences == null)
                {
                    _colorPreferences = new ColorPreferences();
                }
                return ColorToHexString(_colorPreferences._evenRow);
            }
        }

        /// <summary>
        /// Convert a color to its hex string equivalent.
        /// </summary>
        private static string ColorToHexString(System.Drawing.Color color)
        {
            // Only R, G and B are taken and alpha is dropped, so two colors that differ only in
            // alpha give the same string.
            byte[] bytes = new byte[3];
            bytes[0] = color.R;
            bytes[1] = color.G;
            bytes[2] = color.B;
            char[] chars = new char[bytes.Length * 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                int b = bytes[i];
                // Each byte becomes two digits, high nibble first. For G = 51, 51 >> 4 is 3 and 51
                // & 0xF is 3, giving 33. For B = 153 both nibbles are 9, so (0, 51, 153) yields
                // 003399.
                chars[i * 2] = hexDigits[b >> 4];
                chars[i * 2 + 1] = hexDigits[b & 0xF];
            }
            // The result is always six characters, with no leading # sign.
            return new string(chars);
        }
        private static char[] hexDigits = {
		    '0', '1', '2', '3', '4', '5', '6', '7',
		    '8', '9', 'A', 'B', 'C', 'D', 'E', 'F'};
    }
}
