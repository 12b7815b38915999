/*
 * Holds one app color theme as string color values, plus blur styles for the navigation and tab
 * bars. A new instance starts with every color null. LoadBrand then fills every color and both bar
 * styles from one fixed palette held in locals, leaving only Id and LogoUrl untouched. Several
 * properties are wired to the same local, so they always come out equal after loading.
 */
using System;
using Newtonsoft.Json;
using ValneRio.Core.NetStandard.Services;

namespace ValneRio.Core.NetStandard.Models
{
    public class BrandData
    {
        /// <summary>
        /// Sets nothing, so the strings stay null and both bar styles hold the enum's default value
        /// until LoadBrand runs.
        /// </summary>
        public BrandData()
        {
            
        }

        /// <summary>
        /// Never assigned in this class; it remains Guid.Empty unless set from outside.
        /// </summary>
        public Guid Id { get; set; }

        public string PageBackground { get; set; }

        public string PageBackground2 { get; set; }

        public string Separator { get; set; }

        public string Border { get; set; }

        public string CardBackground { get; set; }

        public string CardTextTitle { get; set; }
        
        public string ChartPrimary { get; set; }

        public string ChartSecondary { get; set; }

        public string ChartEmpty { get; set; }
        
        public string TextPositive { get; set; }

        public string TextNegative { get; set; }

        /// <summary>
        /// LoadBrand does not set this, so it stays null unless assigned from outside.
        /// </summary>
        public string LogoUrl { get; set; }

        public string TextNormal { get; set; }

        public string TextTitle { get; set; }

        public string TextLight { get; set; }

        public string TextCaption { get; set; }

        public string NavigationBarBackgroundColor { get; set; }

        public ColoredBlurEffectStyle NavigationBarType { get; set; }

        public string NavigationBarTitleColor { get; set; }

        public string NavigationBarContentColor { get; set; }

        public string TabBarBackgroundColor { get; set; }

        public string TabBarContentColor { get; set; }

        public string TabBarContentSelectedColor { get; set; }

        public ColoredBlurEffectStyle TabBarType { get; set; }

        public string ButtonBackgroundColor { get; set; }

        public string ButtonContentColor { get; set; }

        public string ButtonInvertBackgroundColor { get; set; }

        public string ButtonInvertContentColor { get; set; }

        public void LoadBrand(BrandDataType brandDataType)
        {
            var pageBackgroundColor = "#131B24FF";
            // Separator, Border and ButtonContentColor all come from this one local, so editing
            // pageBackgroundColor recolors all three together.
            var separatorColor = pageBackgroundColor;
            var borderColor = pageBackgroundColor;
            var cardBackgroundColor = "#131B24FF";
            var cardTextTitleColor = "#6284A4FF";
            // Differs from pageBackgroundColor above; this one feeds both PageBackground and
            // NavigationBarBackgroundColor.
            var pageBackground = "#18222cFF";
            var pageBackground2 = "#131b24FF";

            var textTitleColor = "#e9eaeaff";
            var textNormalColor = "#d9daeaff";
            var textLightColor = "#91A1B1FF";
            var textCaptionColor = "#91A1B1FF";

            // Despite its name, this local ends up in TabBarBackgroundColor, and the next one in
            // TabBarContentColor; the navigation bar itself uses pageBackground and
            // textNormalColor.
            var navigationBarBackgroundColor = "#0A0F15FF";
            var navigationBarTitleColor = "#4D5863FF";

            var chartPrimaryColor = "#03bc98FF";
            var chartSecondaryColor = "#107266FF";
            var chartEmptyColor = "#1D2935FF";

            // TextPositive always equals ChartPrimary after loading.
            var textPositiveColor = chartPrimaryColor;
            var textNegative = "#AF4D62FF";
            // Assigned to ButtonBackgroundColor, not to any tab bar property.
            var activeTabBarButtonColor = "#00BC98FF";

            var buttonContentColor = pageBackgroundColor;
            var buttonInvertBackgroundColor = "#00000000";
            // ButtonInvertContentColor shares the caption text color.
            var buttonInvertContentColor = textCaptionColor;

            CardBackground = cardBackgroundColor;
            CardTextTitle = cardTextTitleColor;
            PageBackground = pageBackground;
            PageBackground2 = pageBackground2;
            Separator = separatorColor;
            Border = borderColor;

            ChartPrimary = chartPrimaryColor;
            ChartSecondary = chartSecondaryColor;
            ChartEmpty = chartEmptyColor;

            NavigationBarType = ColoredBlurEffectStyle.Colored;
            NavigationBarBackgroundColor = pageBackground;
            NavigationBarTitleColor = textNormalColor;
            NavigationBarContentColor = textNormalColor;

            TabBarBackgroundColor = navigationBarBackgroundColor;
            TabBarContentColor = navigationBarTitleColor;
            // The selected tab content uses the normal text color, the same as the navigation bar
            // title and content.
            TabBarContentSelectedColor = textNormalColor;
            TabBarType = ColoredBlurEffectStyle.Colored;

            TextTitle = textTitleColor;
            TextNormal = textNormalColor;
            TextLight = textLightColor;
            TextCaption = textCaptionColor;
            TextPositive = textPositiveColor;
            TextNegative = textNegative;

            ButtonBackgroundColor = activeTabBarButtonColor;
            ButtonContentColor = buttonContentColor;
            ButtonInvertBackgroundColor = buttonInvertBackgroundColor;
            ButtonInvertContentColor = buttonInvertContentColor;
        }
    }
}
