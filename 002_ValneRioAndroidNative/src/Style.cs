/*
 * Provides the app's central styling helpers. Color properties resolve each brand color from the
 * current BrandData and fall back to private fields when it is absent. A set of static methods
 * apply fonts, colors and sizes to labels, buttons, text inputs, search views, switches, tab
 * layouts and badges. The color properties are recomputed on every read, so styling uses whatever
 * brand ContextService holds at that moment. The three font fields are filled only by
 * SetDefaultFont, and the navigation colors and gradients derive a contrasting content color from
 * a background by a brightness test.
 */
using System;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Graphics;
using AndroidX.Core.Graphics.Drawable;
using Google.Android.Material.Button;
using Google.Android.Material.Tabs;
using Google.Android.Material.TextField;
using ValneRio.AndroidNative.UI.Views;
using ValneRio.AndroidNative.Utils;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;

namespace ValneRio.AndroidNative
{
    public static class Style
    {
        #region Colors

        /// <summary>
        /// Fixed colors that never consult BrandData, unlike the properties below. GetContentColor,
        /// the action button, tab layout and badge styling read them directly, so changing one
        /// changes those views for any brand.
        /// </summary>
        public static readonly Color COLOR_GREEN = Color.Rgb(16, 114, 102);
        public static readonly Color COLOR_BLACK = Color.Rgb(17, 27, 26);
        public static readonly Color COLOR_YELLOW = Color.Rgb(218, 182, 90);
        public static readonly Color COLOR_RED = Color.Rgb(71, 25, 36);
        public static readonly Color COLOR_GRAY = Color.Rgb(200, 200, 200);
        public static readonly Color COLOR_GRAY_LIGHT = Color.Rgb(230, 230, 230);
        public static readonly Color COLOR_GRAY_DARK = Color.Rgb(78, 86, 95);
        public static readonly Color COLOR_TEXTFIELD_BORDER = Color.Rgb(231, 232, 233);
        public static readonly Color COLOR_TEXT_BLUE = Color.Rgb(86, 116, 145);

        /// <summary>
        /// Fallback values returned by the matching public properties when no brand is loaded or
        /// the brand leaves that color empty.
        /// </summary>
        private static Color _COLOR_PAGE_BACKGROUND;
        private static Color _COLOR_PAGE_BACKGROUND2;
        private static Color _COLOR_SEPARATOR;
        private static Color _COLOR_BORDER;
        private static Color _COLOR_BUTTON_BACKGROUND;
        private static Color _COLOR_BUTTON_CONTENT;
        private static Color _COLOR_BUTTON_INVERT_BACKGROUND;
        private static Color _COLOR_BUTTON_INVERT_CONTENT;
        private static Color _COLOR_CARD_BACKGROUND;
        private static Color _COLOR_CARD_TEXT_TITLE;
        private static Color _COLOR_CHART_PRIMAPRY;
        private static Color _COLOR_CHART_SECONDARY;
        private static Color _COLOR_CHART_EMPTY;
        private static Color _COLOR_TEXT_NORMAL;
        private static Color _COLOR_TEXT_TITLE;
        private static Color _COLOR_TEXT_LIGHT;
        private static Color _COLOR_TEXT_CAPTION;
        private static Color _COLOR_TEXT_POSITIVE;
        private static Color _COLOR_TEXT_NEGATIVE;

        private static Color _COLOR_TABBAR_BACKGROUND;
        private static Color _COLOR_TABBAR_CONTENT;
        private static Color _COLOR_TABBAR_CONTENT_SELECTED;

        /// <summary>
        /// Used only when no brand is loaded. With a brand present, NAVIGATIONBAR_TYPE takes the
        /// brand's type directly.
        /// </summary>
        private static ColoredBlurEffectStyle _NAVIGATIONBAR_TYPE = ColoredBlurEffectStyle.Light;
        private static Color _COLOR_NAVIGATION_BACKGROUND;
        private static Color _COLOR_NAVIGATION_CONTENT;
        private static Color _COLOR_NAVIGATION_TITLE;

        /// <summary>
        /// Read from ContextService on every access rather than cached, so each color property
        /// below reflects the brand current at the moment it is read.
        /// </summary>
        public static BrandData Brand => (ContextService.Instance.BrandData != null) ? ContextService.Instance.BrandData : null;

        /// <summary>
        /// Each brand color follows one pattern: a non-empty hex string on the brand wins and is
        /// parsed again on every read, otherwise the private fallback is returned. Example: with
        /// Brand.PageBackground set, its parsed value is returned; with no brand, or a null or
        /// empty string, _COLOR_PAGE_BACKGROUND is returned.
        /// </summary>
        public static Color COLOR_PAGE_BACKGROUND => (Brand != null && !string.IsNullOrEmpty(Brand.PageBackground)) ? Brand.PageBackground.ToColorFromHEX() : _COLOR_PAGE_BACKGROUND;

        public static Color COLOR_PAGE_BACKGROUND2 => (Brand != null && !string.IsNullOrEmpty(Brand.PageBackground2)) ? Brand.PageBackground2.ToColorFromHEX() : _COLOR_PAGE_BACKGROUND2;

        public static Color COLOR_SEPARATOR => (Brand != null && !string.IsNullOrEmpty(Brand.Separator)) ? Brand.Separator.ToColorFromHEX() : _COLOR_SEPARATOR;

        public static Color COLOR_BORDER => (Brand != null && !string.IsNullOrEmpty(Brand.Border)) ? Brand.Border.ToColorFromHEX() : _COLOR_BORDER;

        public static Color COLOR_BUTTON_BACKGROUND => (Brand != null && !string.IsNullOrEmpty(Brand.ButtonBackgroundColor)) ? Brand.ButtonBackgroundColor.ToColorFromHEX() : _COLOR_BUTTON_BACKGROUND;

        public static Color COLOR_BUTTON_CONTENT => (Brand != null && !string.IsNullOrEmpty(Brand.ButtonContentColor)) ? Brand.ButtonContentColor.ToColorFromHEX() : _COLOR_BUTTON_CONTENT;

        public static Color COLOR_BUTTON_INVERT_BACKGROUND => (Brand != null && !string.IsNullOrEmpty(Brand.ButtonInvertBackgroundColor)) ? Brand.ButtonInvertBackgroundColor.ToColorFromHEX() : _COLOR_BUTTON_INVERT_BACKGROUND;

        public static Color COLOR_BUTTON_INVERT_CONTENT => (Brand != null && !string.IsNullOrEmpty(Brand.ButtonInvertContentColor)) ? Brand.ButtonInvertContentColor.ToColorFromHEX() : _COLOR_BUTTON_INVERT_CONTENT;

        public static Color COLOR_CARD_BACKGROUND => (Brand != null && !string.IsNullOrEmpty(Brand.CardBackground)) ? Brand.CardBackground.ToColorFromHEX() : _COLOR_CARD_BACKGROUND;

        public static Color COLOR_CARD_TEXT_TITLE => (Brand != null && !string.IsNullOrEmpty(Brand.CardTextTitle)) ? Brand.CardTextTitle.ToColorFromHEX() : _COLOR_CARD_TEXT_TITLE;

        /// <summary>
        /// The fallback field is spelled _COLOR_CHART_PRIMAPRY, and it backs this
        /// COLOR_CHART_PRIMARY property.
        /// </summary>
        public static Color COLOR_CHART_PRIMARY => (Brand != null && !string.IsNullOrEmpty(Brand.ChartPrimary)) ? Brand.ChartPrimary.ToColorFromHEX() : _COLOR_CHART_PRIMAPRY;

        public static Color COLOR_CHART_SECONDARY => (Brand != null && !string.IsNullOrEmpty(Brand.ChartSecondary)) ? Brand.ChartSecondary.ToColorFromHEX() : _COLOR_CHART_SECONDARY;

        public static Color COLOR_CHART_EMPTY => (Brand != null && !string.IsNullOrEmpty(Brand.ChartEmpty)) ? Brand.ChartEmpty.ToColorFromHEX() : _COLOR_CHART_EMPTY;

        public static Color COLOR_TEXT_NORMAL => (Brand != null && !string.IsNullOrEmpty(Brand.TextNormal)) ? Brand.TextNormal.ToColorFromHEX() : _COLOR_TEXT_NORMAL;

        public static Color COLOR_TEXT_TITLE => (Brand != null && !string.IsNullOrEmpty(Brand.TextTitle)) ? Brand.TextTitle.ToColorFromHEX() : _COLOR_TEXT_TITLE;

        public static Color COLOR_TEXT_LIGHT => (Brand != null && !string.IsNullOrEmpty(Brand.TextLight)) ? Brand.TextLight.ToColorFromHEX() : _COLOR_TEXT_LIGHT;

        public static Color COLOR_TEXT_CAPTION => (Brand != null && !string.IsNullOrEmpty(Brand.TextCaption)) ? Brand.TextCaption.ToColorFromHEX() : _COLOR_TEXT_CAPTION;

        public static Color COLOR_TEXT_POSITIVE => (Brand != null && !string.IsNullOrEmpty(Brand.TextPositive)) ? Brand.TextPositive.ToColorFromHEX() : _COLOR_TEXT_POSITIVE;

        public static Color COLOR_TEXT_NEGATIVE => (Brand != null && !string.IsNullOrEmpty(Brand.TextNegative)) ? Brand.TextNegative.ToColorFromHEX() : _COLOR_TEXT_NEGATIVE;

        public static Color COLOR_TABBAR_BACKGROUND => (Brand != null && !string.IsNullOrEmpty(Brand.TabBarBackgroundColor)) ? Brand.TabBarBackgroundColor.ToColorFromHEX() : _COLOR_TABBAR_BACKGROUND;

        public static Color COLOR_TABBAR_CONTENT => (Brand != null && !string.IsNullOrEmpty(Brand.TabBarContentColor)) ? Brand.TabBarContentColor.ToColorFromHEX() : _COLOR_TABBAR_CONTENT;

        public static Color COLOR_TABBAR_CONTENT_SELECTED => (Brand != null && !string.IsNullOrEmpty(Brand.TabBarContentSelectedColor)) ? Brand.TabBarContentSelectedColor.ToColorFromHEX() : _COLOR_TABBAR_CONTENT_SELECTED;

        /// <summary>
        /// Unlike the color properties, there is no per-field check here. Any loaded brand supplies
        /// NavigationBarType, and the Light default applies only when Brand is null.
        /// </summary>
        public static ColoredBlurEffectStyle NAVIGATIONBAR_TYPE => (Brand != null) ? Brand.NavigationBarType : _NAVIGATIONBAR_TYPE;

        public static Color COLOR_NAVIGATION_BACKGROUND => (Brand != null && !string.IsNullOrEmpty(Brand.NavigationBarBackgroundColor)) ? Brand.NavigationBarBackgroundColor.ToColorFromHEX() : _COLOR_NAVIGATION_BACKGROUND;

        /// <summary>
        /// Resolution order: an explicit brand content color first, then a contrast color chosen
        /// from the navigation bar style, then the fallback. Without a brand, the fallback is
        /// returned at once.
        /// </summary>
        public static Color COLOR_NAVIGATION_CONTENT
        {
            get
            {
                if (Brand != null)
                {
                    if (!string.IsNullOrEmpty(Brand.NavigationBarContentColor))
                    {
                        return Brand.NavigationBarContentColor.ToColorFromHEX();
                    }
                    else
                    {
                        // SystemChromeMaterial contrasts against the brand's own bar background,
                        // while the dark and light styles contrast against fixed black or white. A
                        // style value not listed here leaves the switch and reaches the fallback
                        // at the end.
                        switch (NAVIGATIONBAR_TYPE)
                        {
                            case ColoredBlurEffectStyle.SystemChromeMaterial:
                                if (!string.IsNullOrEmpty(Brand.NavigationBarBackgroundColor))
                                {
                                    return GetContentColor(Brand.NavigationBarBackgroundColor.ToColorFromHEX(), 229);
                                }
                                else
                                {
                                    return _COLOR_NAVIGATION_CONTENT;
                                }
                            case ColoredBlurEffectStyle.Dark:
                            case ColoredBlurEffectStyle.ExtraDark:
                                // Black has brightness 0, below the threshold, so this yields
                                // white with alpha 229. The light case below scores 255 and yields
                                // COLOR_BLACK with alpha 229.
                                return GetContentColor(Color.Black, 229);
                            case ColoredBlurEffectStyle.Light:
                            case ColoredBlurEffectStyle.ExtraLight:
                                return GetContentColor(Color.White, 229);
                        }
                    }
                }
                return _COLOR_NAVIGATION_CONTENT;
            }
        }

        /// <summary>
        /// Follows COLOR_NAVIGATION_CONTENT step for step but reads NavigationBarTitleColor and
        /// falls back to _COLOR_NAVIGATION_TITLE, so a change to one resolution order needs the
        /// same change in the other.
        /// </summary>
        public static Color COLOR_NAVIGATION_TITLE
        {
            get
            {
                if (Brand != null)
                {
                    if (!string.IsNullOrEmpty(Brand.NavigationBarTitleColor))
                    {
                        return Brand.NavigationBarTitleColor.ToColorFromHEX();
                    }
                    else
                    {
                        switch (NAVIGATIONBAR_TYPE)
                        {
                            case ColoredBlurEffectStyle.SystemChromeMaterial:
                                if (!string.IsNullOrEmpty(Brand.NavigationBarBackgroundColor))
                                {
                                    return GetContentColor(Brand.NavigationBarBackgroundColor.ToColorFromHEX(), 229);
                                }
                                else
                                {
                                    return _COLOR_NAVIGATION_TITLE;
                                }
                            case ColoredBlurEffectStyle.Dark:
                            case ColoredBlurEffectStyle.ExtraDark:
                                return GetContentColor(Color.Black, 229);
                            case ColoredBlurEffectStyle.Light:
                            case ColoredBlurEffectStyle.ExtraLight:
                                return GetContentColor(Color.White, 229);
                        }
                    }
                }
                return _COLOR_NAVIGATION_TITLE;
            }
        }

        /// <summary>
        /// Picks white or COLOR_BLACK for content drawn on backgroundColor, using a weighted
        /// brightness of the red, green and blue channels; the background's alpha is ignored.
        /// int.MinValue is a sentinel meaning the chosen color stays fully opaque, and any other
        /// value replaces its alpha.
        /// </summary>
        private static Color GetContentColor(Color backgroundColor, int newAlpha = int.MinValue)
        {
            float colorBrightness = (0.299f * backgroundColor.R) + (0.587f * backgroundColor.G) + (0.114f * backgroundColor.B);

            // Example: COLOR_GREEN (16,114,102) scores 4.784 + 66.918 + 11.628 = 83.33, below 175,
            // so content is white. COLOR_YELLOW (218,182,90) scores 65.182 + 106.834 + 10.26 =
            // 182.28, so content is COLOR_BLACK.
            if (colorBrightness < 175)
            {
                if (newAlpha == int.MinValue)
                {
                    return Color.White;
                }
                else
                {
                    // Color.Argb takes alpha in the 0 to 255 range; the white channels are kept
                    // and only the opacity changes.
                    return Color.Argb(newAlpha, Color.White.R, Color.White.G, Color.White.B);
                }
            }
            else
            {
                if (newAlpha == int.MinValue)
                {
                    return COLOR_BLACK;
                }
                else
                {
                    return Color.Argb(newAlpha, COLOR_BLACK.R, COLOR_BLACK.G, COLOR_BLACK.B);
                }
            }
        }

        /// <summary>
        /// Returns the two stops, as packed ints for GradientDrawable.SetColors, that GetGradient
        /// uses. The brand branch is entered only when PageBackground is set, but both stops are
        /// built from COLOR_CARD_BACKGROUND. Otherwise the fixed pair below is used.
        /// </summary>
        public static int[] GetGradientColors()
        {
            if (Brand != null && !string.IsNullOrEmpty(Brand.PageBackground))
            {
                // Array order decides which end of the gradient gets which color. For a dark card
                // the adjusted variant comes first; for a light card the card color comes first.
                // With GetGradient's top-right to bottom-left orientation, the first entry is
                // drawn at the top-right corner.
                if (COLOR_CARD_BACKGROUND.IsDarkColor())
                {
                    return new int[2] { (int)COLOR_CARD_BACKGROUND.GetLighterOrDarkerColor(), (int)COLOR_CARD_BACKGROUND };
                }
                else
                {
                    return new int[2] { (int)COLOR_CARD_BACKGROUND, (int)COLOR_CARD_BACKGROUND.GetLighterOrDarkerColor() };
                }
            }
            else
            {
                // Fixed two-stop pair used when no brand page background is set; both stops are
                // fully opaque.
                return new int[2] { (int)Color.Argb(255, 58, 122, 214), (int)Color.Argb(255, 0, 209, 255) };
            }
        }

        #endregion Colors

        #region Sizes

        /// <summary>
        /// SPACING_SMALL is a compile-time constant in raw units. The other sizes are converted
        /// with dpToPx once, when the Style class is first initialized, and remain mutable static
        /// fields.
        /// </summary>
        public const int SPACING_SMALL = 5;
        public static int EDITOR_MINIMUM_HEIGHT = 60.dpToPx();
        public static int TABLAYOUT_HEIGHT = 30.dpToPx();
        public static int BADGE_SIZE = 10.dpToPx();

        #endregion Sizes

        #region Fonts

        /// <summary>
        /// These stay null until SetDefaultFont runs. The Style methods assign them without
        /// checking, so SetDefaultFont must run before any view is styled.
        /// </summary>
        public static Typeface DefaultFont;
        public static Typeface BoldFont;
        public static Typeface HeavyFont;

        /// <summary>
        /// Loads the three typefaces from the app's assets. Calling it again replaces them for
        /// later styling but does not change views that were already styled.
        /// </summary>
        public static void SetDefaultFont(AssetManager assetManager)
        {
            DefaultFont = Typeface.CreateFromAsset(assetManager, "Fonts/SFProTextLight.otf");
            BoldFont = Typeface.CreateFromAsset(assetManager, "Fonts/SFProTextRegular.otf");
            HeavyFont = Typeface.CreateFromAsset(assetManager, "Fonts/SFProTextBold.otf");
        }

        /// <summary>
        /// Text sizes here and below are in sp, so they scale with the user's font size setting.
        /// </summary>
        public static void StyleLabel_Caption(TextView label)
        {
            label.Typeface = DefaultFont;
            label.SetTextColor(COLOR_TEXT_CAPTION);
            label.SetTextSize(Android.Util.ComplexUnitType.Sp, 14);
            // Passing a null family makes TextView use the platform default typeface in bold,
            // which replaces the DefaultFont set above.
            label.SetTypeface(null, TypefaceStyle.Bold);
        }

        public static void StyleLabel_Value(TextView label)
        {
            label.Typeface = DefaultFont;
            label.SetTextColor(COLOR_TEXT_LIGHT);
            label.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
        }

        public static void StyleLabel_CellTitle(TextView label)
        {
            label.Typeface = DefaultFont;
            label.SetTextColor(COLOR_TEXT_NORMAL);
            label.SetTextSize(Android.Util.ComplexUnitType.Sp, 16);
            label.SetTypeface(null, TypefaceStyle.Bold);
        }

        public static void StyleLabel_CellSubtitle(TextView label)
        {
            label.Typeface = DefaultFont;
            label.SetTextColor(COLOR_TEXT_LIGHT);
            label.SetTextSize(Android.Util.ComplexUnitType.Sp, 12);
        }

        public static void StyleLabel_CellDescription(TextView label)
        {
            label.Typeface = DefaultFont;
            label.SetTextColor(COLOR_TEXT_LIGHT);
            label.SetTextSize(Android.Util.ComplexUnitType.Sp, 10);
        }
        /// <summary>
        /// Page titles use BoldFont and COLOR_TEXT_TITLE, and the variants differ mainly in size.
        /// StyleLabel_PageTitleSmall2 instead uses a fixed color that ignores the brand.
        /// </summary>
        public static void StyleLabel_PageTitle(TextView label)
        {
            label.Typeface = BoldFont;
            label.SetTextColor(COLOR_TEXT_TITLE);
            label.SetTextSize(Android.Util.ComplexUnitType.Sp, 22);
        }

        public static void StyleLabel_PageTitleSmall(TextView label)
        {
            label.Typeface = BoldFont;
            label.SetTextColor(COLOR_TEXT_TITLE);
            label.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
        }

        public static void StyleLabel_PageTitleSmall2(TextView label)
        {
            label.Typeface = BoldFont;
            label.SetTextColor(Color.Rgb(145, 162, 177));
            label.SetTextSize(Android.Util.ComplexUnitType.Sp, 16);
        }

        public static void StyleLabel_PageSubTitle(TextView label)
        {
            label.Typeface = DefaultFont;
            label.SetTextColor(COLOR_TEXT_TITLE);
            label.SetTextSize(Android.Util.ComplexUnitType.Sp, 14);
        }

        public static void StyleLabel_PageSubTitleSmall(TextView label)
        {
            label.Typeface = DefaultFont;
            label.SetTextColor(COLOR_TEXT_TITLE);
            label.SetTextSize(Android.Util.ComplexUnitType.Sp, 12);
        }

        /// <summary>
        /// Base body style. StyleLabel_Bold changes only the typeface, and StyleLabel_Heavy changes
        /// the typeface and the size.
        /// </summary>
        public static void StyleLabel(TextView label)
        {
            label.Typeface = DefaultFont;
            label.SetTextColor(COLOR_TEXT_NORMAL);
            label.SetTextSize(Android.Util.ComplexUnitType.Sp, 14);
        }

        public static void StyleLabel_Bold(TextView label)
        {
            label.Typeface = BoldFont;
            label.SetTextColor(COLOR_TEXT_NORMAL);
            label.SetTextSize(Android.Util.ComplexUnitType.Sp, 14);
        }

        public static void StyleLabel_Heavy(TextView label)
        {
            label.Typeface = HeavyFont;
            label.SetTextColor(COLOR_TEXT_NORMAL);
            label.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
        }

        /// <summary>
        /// Large primary figure for charts. The secondary chart label below uses the fixed
        /// COLOR_TEXT_BLUE, not a brand color.
        /// </summary>
        public static void StyleLabel_ChartTextPrimary(TextView label)
        {
            label.Typeface = DefaultFont;
            label.SetTextColor(COLOR_TEXT_NORMAL);
            label.SetTextSize(Android.Util.ComplexUnitType.Sp, 42);
        }

        public static void StyleLabel_ChartTextSecondary(TextView label)
        {
            label.Typeface = DefaultFont;
            label.SetTextColor(COLOR_TEXT_BLUE);
            label.SetTextSize(Android.Util.ComplexUnitType.Sp, 12);
        }

        public static void StyleLabel_CardTitle(TextView label)
        {
            label.Typeface = BoldFont;
            label.SetTextColor(COLOR_CARD_TEXT_TITLE);
            label.SetTextSize(Android.Util.ComplexUnitType.Sp, 12);
            // With a non-null family, SetTypeface applies the bold style to BoldFont itself, so
            // this label keeps the custom font.
            label.SetTypeface(BoldFont, TypefaceStyle.Bold);
        }

        public static void StyleLabel_CardValue(TextView label)
        {
            label.Typeface = DefaultFont;
            label.SetTextColor(COLOR_TEXT_NORMAL);
            label.SetTextSize(Android.Util.ComplexUnitType.Sp, 14);
        }

        /// <summary>
        /// Always colored COLOR_TEXT_POSITIVE. Nothing here selects COLOR_TEXT_NEGATIVE, so a
        /// negative difference has to be recolored by the caller.
        /// </summary>
        public static void StyleLabel_CardValueDifference(TextView label)
        {
            label.Typeface = DefaultFont;
            label.SetTextColor(COLOR_TEXT_POSITIVE);
            label.SetTextSize(Android.Util.ComplexUnitType.Sp, 10);
        }

        /// <summary>
        /// Styles a MaterialButton with the brand's inverted colors. The corner radius is applied
        /// only to FixedMaterialButton instances and only when positive, so the default 0 leaves
        /// existing corners unchanged. LetterSpacing 0 and SetAllCaps(false) remove the Material
        /// button's default spacing and capitals.
        /// </summary>
        public static void StyleButton_Invert(MaterialButton button, int radius = 0, int size = 16)
        {
            if (button is FixedMaterialButton && radius > 0)
            {
                ((FixedMaterialButton)button).CornerRadius = radius;
            }

            button.Typeface = DefaultFont;
            button.SetTextColor(COLOR_BUTTON_INVERT_CONTENT);
            button.SetTextSize(Android.Util.ComplexUnitType.Sp, size);
            button.SetAllCaps(false);
            // ColorStateList.ValueOf yields one color for every state, so a disabled button keeps
            // the same background tint.
            button.BackgroundTintList = ColorStateList.ValueOf(COLOR_BUTTON_INVERT_BACKGROUND);
            button.RippleColor = ColorStateList.ValueOf(COLOR_GRAY_LIGHT);
            button.LetterSpacing = 0;
        }

        /// <summary>
        /// Matches StyleButton_Invert with a fixed 16 sp text size, and adds a 1 dp outline in the
        /// content color so the border matches the text.
        /// </summary>
        public static void StyleButton_Invert_WithBorder(MaterialButton button, int radius = 0)
        {
            button.Typeface = DefaultFont;
            if (button is FixedMaterialButton && radius > 0)
            {
                ((FixedMaterialButton)button).CornerRadius = radius;
            }

            button.LetterSpacing = 0;
            button.SetTextColor(COLOR_BUTTON_INVERT_CONTENT);
            button.SetTextSize(Android.Util.ComplexUnitType.Sp, 16);
            button.SetAllCaps(false);
            button.BackgroundTintList = ColorStateList.ValueOf(COLOR_BUTTON_INVERT_BACKGROUND);
            button.RippleColor = ColorStateList.ValueOf(COLOR_GRAY_LIGHT);
            button.StrokeWidth = 1.dpToPx();
            var colorStates = new int[][]
                {
                        new int[] { Android.Resource.Attribute.StateEnabled }
                };

            var colors = new int[]
            {
                    COLOR_BUTTON_INVERT_CONTENT
            };

            var myList = new ColorStateList(colorStates, colors);
            button.StrokeColor = myList;
        }

        /// <summary>
        /// The text is black and the tint is a fixed red given through an enabled-state list rather
        /// than a brand color. The bold call with a null family swaps DefaultFont for the platform
        /// default bold face.
        /// </summary>
        public static void StyleActionButton_Red(Button button)
        {
            button.Typeface = DefaultFont;
            button.LetterSpacing = 0;
            button.SetTextColor(Color.Black);
            button.SetTextSize(Android.Util.ComplexUnitType.Sp, 16);
            button.SetTypeface(null, TypefaceStyle.Bold);
            var colorStates = new int[][]
                {
                        new int[] { Android.Resource.Attribute.StateEnabled }
                };

            var colors = new int[]
            {
                    Color.Rgb(227, 63, 85)
            };

            var myList = new ColorStateList(colorStates, colors);
            button.BackgroundTintList = myList;
        }

        /// <summary>
        /// Uses the fixed COLOR_GREEN with white text, and the tint applies in every state through
        /// ColorStateList.ValueOf.
        /// </summary>
        public static void StyleActionButton_Green(Button button)
        {
            button.Typeface = DefaultFont;
            button.LetterSpacing = 0;
            button.SetTextColor(Color.White);
            button.SetTextSize(Android.Util.ComplexUnitType.Sp, 16);
            button.SetTypeface(null, TypefaceStyle.Bold);
            button.BackgroundTintList = ColorStateList.ValueOf(COLOR_GREEN);
        }

        /// <summary>
        /// Both short overloads pass the brand button colors to the full overload. This one leaves
        /// the corners as they are; the next one forwards a radius.
        /// </summary>
        public static void StyleButton_Gradient(Button button)
        {
            StyleButton_Gradient(button, COLOR_BUTTON_BACKGROUND, COLOR_BUTTON_CONTENT);
        }

        public static void StyleButton_Gradient(Button button, int radius)
        {
            StyleButton_Gradient(button, COLOR_BUTTON_BACKGROUND, COLOR_BUTTON_CONTENT, radius);
        }

        /// <summary>
        /// The button gets one solid background tint, not a gradient drawable. radius only takes
        /// effect on a FixedMaterialButton, and the bold SetTypeface call with a null family
        /// replaces DefaultFont with the platform default bold face.
        /// </summary>
        public static void StyleButton_Gradient(Button button, Color backgroundColor, Color textColor, int radius = 0)
        {
            button.Typeface = DefaultFont;
            button.LetterSpacing = 0;
            if (button is FixedMaterialButton && radius > 0)
            {
                ((FixedMaterialButton)button).CornerRadius = radius;
            }

            button.SetTextColor(textColor);
            button.SetTextSize(Android.Util.ComplexUnitType.Sp, 16);
            button.SetTypeface(null, TypefaceStyle.Bold);
            var colorStates = new int[][]
                {
                        new int[] { Android.Resource.Attribute.StateEnabled }
                };

            var colors = new int[]
            {
                    backgroundColor
            };

            var myList = new ColorStateList(colorStates, colors);
            button.BackgroundTintList = myList;
        }

        /// <summary>
        /// Sets the hint color per focus state; the minus before StateFocused means that entry
        /// matches only when the view is not focused. ColorStateList picks the first matching
        /// entry, so unfocused hints show COLOR_GRAY and focused ones COLOR_TEXT_NORMAL.
        /// </summary>
        public static void StyleTextInputLayout(TextInputLayout textInputLayout, float radius = 0)
        {
            textInputLayout.Typeface = DefaultFont;
            var colorStates = new int[][]
            {
                    new int[] { Android.Resource.Attribute.StateEnabled, -Android.Resource.Attribute.StateFocused },
                    new int[] { Android.Resource.Attribute.StateEnabled, Android.Resource.Attribute.StateFocused },
            };

            var colors = new int[]
            {
                    COLOR_GRAY,
                    COLOR_TEXT_NORMAL
            };

            var myList = new ColorStateList(colorStates, colors);

            textInputLayout.DefaultHintTextColor = myList;
            // Lets child views draw outside this layout's bounds instead of being clipped to them.
            textInputLayout.SetClipChildren(false);
        }

        /// <summary>
        /// Configures a single-line plain-text field whose IME action moves focus to the next
        /// field. It then replaces the background with a flat COLOR_CARD_BACKGROUND shape whose
        /// corner radius is in pixels and defaults to square.
        /// </summary>
        public static void StyleTextInputEditText(TextInputEditText editText, float radius = 0)
        {
            editText.SetMaxLines(1);
            editText.InputType = InputTypes.ClassText;
            editText.ImeOptions = ImeAction.Next;
            // The check is an exact match, so only devices on API level 26 exclude this field and
            // its descendants from autofill; level 27 and later are left unchanged.
            if (Android.OS.Build.VERSION.SdkInt == Android.OS.BuildVersionCodes.O)
            {
                editText.ImportantForAutofill = ImportantForAutofill.NoExcludeDescendants;
            }

            editText.Typeface = DefaultFont;
            editText.SetTextColor(COLOR_TEXT_NORMAL);
            editText.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
            editText.SetHintTextColor(COLOR_GRAY);
            // Top gravity pins the text to the top edge, which matters when the field is taller
            // than one line.
            editText.Gravity = GravityFlags.Top;
            GradientDrawable gradientDrawable = new GradientDrawable();
            gradientDrawable.SetColor((int)COLOR_CARD_BACKGROUND);
            gradientDrawable.SetCornerRadius(radius);
            editText.Background = gradientDrawable;
        }

        /// <summary>
        /// Keeps the search field expanded, lets it grow to any width the parent allows, and gives
        /// it the same flat card background as the text inputs. Its inner text, magnifier and close
        /// views are found by AppCompat resource ids and styled only when present, so a missing
        /// view is skipped.
        /// </summary>
        internal static void StyleSearchView(AndroidX.AppCompat.Widget.SearchView searchView, float radius = 0)
        {
            searchView.SetIconifiedByDefault(false);
            // The hint is a fixed English string, not a localized resource.
            searchView.QueryHint = "Search";
            searchView.MaxWidth = int.MaxValue;
            searchView.ForegroundTintList = ColorStateList.ValueOf(COLOR_TEXT_NORMAL);
            GradientDrawable gradientDrawable = new GradientDrawable();
            gradientDrawable.SetColor((int)COLOR_CARD_BACKGROUND);
            gradientDrawable.SetCornerRadius(radius);
            searchView.Background = gradientDrawable;
            var text = searchView.FindViewById<EditText>(Resource.Id.search_src_text);
            if (text != null)
            {
                text.Typeface = DefaultFont;
                text.SetTextColor(COLOR_TEXT_NORMAL);
                text.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
                text.SetHintTextColor(COLOR_GRAY);
            }

            var mag = searchView.FindViewById<ImageView>(Resource.Id.search_mag_icon);
            if (mag != null)
            {
                mag.ImageTintList = ColorStateList.ValueOf(COLOR_TEXT_NORMAL);
            }

            var close = searchView.FindViewById<ImageView>(Resource.Id.search_close_btn);
            if (close != null)
            {
                close.ImageTintList = ColorStateList.ValueOf(COLOR_TEXT_NORMAL);
            }
        }

        /// <summary>
        /// Tints the thumb and track per checked state: unchecked uses COLOR_TEXT_LIGHT and checked
        /// uses COLOR_TEXT_NORMAL. The track uses the same colors with alpha 83 and 85 out of 255,
        /// about a third opaque, so it reads lighter than the thumb.
        /// </summary>
        public static void StyleSwitch(SwitchCompat switchCompat)
        {
            switchCompat.Typeface = DefaultFont;

            var switchStates = new int[][]
            {
                    new int[] { Android.Resource.Attribute.StateEnabled, -Android.Resource.Attribute.StateChecked },
                    new int[] { Android.Resource.Attribute.StateEnabled, Android.Resource.Attribute.StateChecked }
            };

            ColorStateList thumbColorStateList = new ColorStateList(
                    switchStates,
                    new int[] {
                        COLOR_TEXT_LIGHT,
                        COLOR_TEXT_NORMAL
                    }
            );
            ColorStateList trackColorStateList = new ColorStateList(
                switchStates,
                new int[] {
                        ColorUtils.SetAlphaComponent((int)COLOR_TEXT_LIGHT, 83),
                        ColorUtils.SetAlphaComponent((int)COLOR_TEXT_NORMAL, 85)
                }
            );

            DrawableCompat.SetTintList(DrawableCompat.Wrap(switchCompat.ThumbDrawable), thumbColorStateList);
            DrawableCompat.SetTintList(DrawableCompat.Wrap(switchCompat.TrackDrawable), trackColorStateList);
            // The height is EDITOR_MINIMUM_HEIGHT in pixels, while the left padding of 10 is raw
            // pixels and does not scale with density.
            switchCompat.SetHeight(EDITOR_MINIMUM_HEIGHT);
            switchCompat.SetPadding(10, 0, 0, 0);
        }

        /// <summary>
        /// Gives the tab bar a rounded COLOR_TEXT_LIGHT background with a 2-pixel white outline and
        /// a fixed height. LayoutParameters is dereferenced directly, so the TabLayout must already
        /// have layout parameters, for example from inflation or from being added to a parent.
        /// </summary>
        public static void StyleTabLayout(TabLayout tabLayout)
        {
            var gradientDrawable = new GradientDrawable();
            gradientDrawable.SetColor((int)COLOR_TEXT_LIGHT);
            gradientDrawable.SetCornerRadius(6.dpToPx());
            gradientDrawable.SetStroke(2, Color.White);

            tabLayout.Background = gradientDrawable;

            tabLayout.LayoutParameters.Height = TABLAYOUT_HEIGHT;
            // Unselected tabs use white text and the selected tab COLOR_BLACK, with a matching
            // black indicator.
            tabLayout.SetTabTextColors((int)Color.White, (int)COLOR_BLACK);
            tabLayout.SetSelectedTabIndicatorColor((int)COLOR_BLACK);
        }

        /// <summary>
        /// Draws a filled COLOR_GREEN rounded shape with a radius of half of BADGE_SIZE, which
        /// gives a circle when the view is BADGE_SIZE square. Example: 10 dp at a density of 3
        /// gives 30 px and a radius of 15 px; the integer division drops any odd pixel.
        /// </summary>
        public static void StyleBadge(View view)
        {
            GradientDrawable gradientDrawable = new GradientDrawable();
            gradientDrawable.SetColor((int)COLOR_GREEN);
            gradientDrawable.SetCornerRadius((BADGE_SIZE / 2));
            gradientDrawable.SetStroke(2, COLOR_GREEN);

            view.Background = gradientDrawable;
        }

        /// <summary>
        /// Builds a new drawable on each call, so views do not share one instance. The colors come
        /// from GetGradientColors, and the corners are rounded by 6 dp.
        /// </summary>
        public static GradientDrawable GetGradient()
        {
            GradientDrawable gd = new GradientDrawable();
            gd.SetOrientation(GradientDrawable.Orientation.TrBl);
            gd.SetColors(GetGradientColors());
            gd.SetCornerRadius(6.dpToPx());

            return gd;
        }

        #endregion Fonts
    }
}
