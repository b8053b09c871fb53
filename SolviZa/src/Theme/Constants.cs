using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolviZa.Theme
{
    /// <summary>
    /// Contains most styling elements for this application.
    /// </summary>
    public static class Constants
    {

        /// <summary>
        /// The design time font name for the forms and controls.
        /// </summary>
        public const string DesignFontName = "Maven Pro Regular";

        /// <summary>
        /// The design time font size for the forms and controls.
        /// </summary>
        public const float DesignFontSize = 8.25f;

        /// <summary>
        /// The run time font name for the forms and controls.
        /// </summary>
        public const string DTMFontName = "Maven Pro Light";

        /// <summary>
        /// The run time font size for the forms and controls.
        /// </summary>
        public const float DTMFontSize = 10.0f;
        public const float DTMEffectFontSize = 14.0f;


        /// <summary>
        /// Returns 96 divided by the vertical DPI of the screen: 1.0 at 96 DPI, 0.8 at 120 DPI,
        /// 0.667 at 144 DPI.
        /// </summary>
        static public float ScaleFactor()
        {
            float res = 1;
            // Graphics.FromHwnd with IntPtr.Zero measures the whole desktop. It is queried on
            // every call and not cached.
            using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                res = (float)96 / graphics.DpiY;
            }
            return res;
        }

        #region DTM Colors

        /// <summary>
        /// Brand Colors for DTM
        /// </summary>
        public static Color BrandColorDarkBlue = Color.FromArgb(10, 10, 90);
        public static Color BrandColorMidBlue = Color.FromArgb(30, 120, 230);
        /// <summary>
        /// This has the same value as BrandColorBrightGreen, and every colour defined from it
        /// inherits that value.
        /// </summary>
        public static Color BrandColorLightBlue = Color.FromArgb(150, 213, 145);

        public static Color BrandColorBrightGreen = Color.FromArgb(150, 213, 145);
        public static Color BrandColorBrightYellow = Color.FromArgb(255, 255, 150);
        public static Color BrandColorBrightPink = Color.FromArgb(255, 185, 210);
        public static Color BrandColorBrightPurple = Color.FromArgb(175, 170, 255);

        public static Color BrandColorYellow = Color.FromArgb(255, 205, 70);
        public static Color BrandColorPink = Color.FromArgb(255, 130, 140);
        public static Color BrandColorPurple = Color.FromArgb(130, 135, 255);

        public static Color MimelixGreen = Color.FromArgb(80, 185, 72);
        public static Color MimelixLightGray = Color.FromArgb(139, 141, 142);
        public static Color MimelixDarkGray = Color.FromArgb(76, 77, 79);
        public static Color MimelixMidGray = Color.FromArgb(189, 189, 189);

        public static Color MimelixBrightOrange = Color.FromArgb(252, 144, 0);
        public static Color MimelixMidOrange = Color.FromArgb(255, 161, 35);

        /// <summary>
        /// The custom control color used for progress bars.
        /// </summary>
        public static Color DTMControlGreen = BrandColorLightBlue;

        /// <summary>
        /// The control color used for borders.
        /// </summary>
        public static Color DTMEnabledBorder = Color.FromArgb(178, 178, 178);
        public static Color DTMEnabledBorderRounding = Color.FromArgb(205, 205, 205);
        public static Color DTMEnabledBorderCorner = Color.FromArgb(241, 241, 241);



        /// <summary>
        /// The control color used for fills and backgrounds.
        /// </summary>
        public static Color DTMEnabledBackground = Color.FromArgb(255, 255, 255);

        /// <summary>
        /// THe control color used for texts and symbols.
        /// </summary>
        public static Color DTMEnabledForeColor = Color.FromArgb(58, 58, 58);

        /// <summary>
        /// The control color used for borders and drop shadows.
        /// </summary>
        public static Color DTMDisabledBorder = Color.FromArgb(205, 205, 205);

        /// <summary>
        /// The control color used for fills and backgrounds.
        /// </summary>
        public static Color DTMDisabledBackground = Color.FromArgb(241, 241, 241);

        /// <summary>
        /// THe control color used for texts and symbols.
        /// </summary>
        public static Color DTMDisabledForeColor = Color.FromArgb(165, 165, 165);

        /// <summary>
        /// The DTM UI navigation back color
        /// </summary>
        public static Color DTMNavigationAreaBackColor = BrandColorLightBlue;

        /// <summary>
        /// The DTM UI button fore color
        /// </summary>
        public static Color DTMButtonForeColor = DTMEnabledBackground;

        /// <summary>
        /// The DTM UI primary button background
        /// </summary>
        public static Color DTMPrimaryButtonBackground = BrandColorLightBlue;

        /// <summary>
        /// The DTM UI secondary button background
        /// </summary>
        public static Color DTMSecondaryButtonBackground = BrandColorDarkBlue;

        /// <summary>
        /// The DTM UI Initial screen effects color.
        /// </summary>
        public static Color DTMEffectColor = BrandColorLightBlue;


        /// <summary>
        /// The DTM UI default green color for status bar icon.
        /// </summary>
        public static Color DTMStatusBarGreen = Color.FromArgb(0, 176, 133);

        /// <summary>
        /// The DTM UI default red color for status bar icon.
        /// </summary>
        public static Color DTMStatusBarRed = Color.FromArgb(229, 115, 115);

        #endregion

        #region Wizard Colors

        /// <summary>
        /// The color for a succeeded wizard step
        /// </summary>
        public static Color DTMStepSucceededColor = DTMStatusBarGreen;

        /// <summary>
        /// The color for a failed wizard step
        /// </summary>
        public static Color DTMStepFailedColor = DTMStatusBarRed;

        /// <summary>
        /// The color for a inactive wizard step
        /// </summary>
        public static Color DTMStepInactiveColor = BrandColorLightBlue;

        /// <summary>
        /// The text color for an inactive wizard step
        /// </summary>
        public static Color DTMStepTextInactiveColor = BrandColorMidBlue;

        /// <summary>
        /// The color for the active wizard step
        /// </summary>
        public static Color DTMStepActiveColor = DTMEnabledForeColor;

        #endregion

        /// <summary>
        /// Color used when there's a communication error
        /// </summary>
        public static Color DTMCommFailRed = Color.FromArgb(250, 69, 86);
    }
}
