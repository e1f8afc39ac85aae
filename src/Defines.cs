/*
 * Holds game-wide tuning values shared as static fields: font sizes, colors built from packed hex
 * values, diamond prices and costs, and layout spacing. Most fields are mutable, and readers see
 * whatever value was last assigned. SetupLanguage rewrites the spacing group for the chosen
 * language, so code that reads those fields before the call gets the initial values below.
 */
using UnityEngine;

public class Defines
{
    // Fake define turned to const
    public const int DELETE_BEFORE_BUILD = 20;
    
    public const float SOUND_VOLUME = 1.0f;
    public const float MUSIC_VOLUME = 1.0f;

    /// <summary>
    /// Has no initializer, so it is null until something assigns it.
    /// </summary>
    public static Font font;
    
    public static float SCORE_PER_CELL = 2;
    public static float CELLS_PER_LEVEL = 50f;
    public static float CELL_SIZE = 64f;
    
    // BUTTONS
    public static int buttonFontSize = 220;
    /// <summary>
    /// Colors are built once when the class initializes, some through NMMath and some through
    /// RXColor. Reassigning a field changes it for every later reader.
    /// </summary>
    public static Color buttonTextColor = NMMath.GetColorFromHex(0xFDFFC6);
    public static Vector2 buttonTextOffset = new Vector2 (0, 2);

    // HEADER
    public static int headerFontSize = 300;
    public static Color headerTextColor = NMMath.GetColorFromHex(0xFDFFC6);
    public static Color headerShadowColor = NMMath.GetColorFromHex(0x5F8001);
    public static Vector2 headerShadowOffset = new Vector2(0, -4);
    
    // TEXT
    public static int textFontSize = 220;
    public static int textFontSizeSmall = 180;
    public static int textFontSizeBig = 260;
    public static Color textColor = NMMath.GetColorFromHex(0x143B1C);
    public static Color textHighlightColor = NMMath.GetColorFromHex(0xFFC63D);
    
    // EXTRA SIZES
    public static int buttonExtraFontSize = 300;
    public static int statsFontSize = 175;
    public static int medalBannerTextFontSize = 125;
    
    // BACK PANELS
    public static Color shadowColor = RXColor.GetColorFromHex(0x000000);
    public static float shadowAlpha = 0.4f;
    public static float shadowOffsetX = 0f;
    public static float shadowOffsetY = -10f;

    // CHARACTER SELECTOR
    public const int DIAMONDS_PER_VIDEO = 20;
    public const int DIAMONDS_PER_CHARACTER = 100;
    public const int DIAMONDS_PER_SHARE = 10;
    
    // FAILBAR
    public const int DIAMONDS_COST_FIRST_RETRY = 20;
    public const int DIAMONDS_COST_SECOND_RETRY = 100;
    public const int DIAMONDS_COST_SECOND_RETRY_NO_ADS = 50;
    
    // GRAPH COLOR
    public static Color graphColor = NMMath.GetColorFromHex(0xF27F00);
    
    // MESSAGE COLORS
    public static Color messageHeaderColor = RXColor.GetColorFromHex(0xF27F00);
    public static Color messageColor = RXColor.GetColorFromHex(0xFFFD3D);
    
    // TRAIL SELECTOR
    public static float trailSelectorScale = 1.0f;

    // LANGUAGE SETUP
    public static void SetupLanguage(string language)
    {
        // DEFAULT SETTINGS
        buttonTextOffset = new Vector2(0, 2);
        // These defaults repeat the field initializers below, so calling again with any unlisted
        // language undoes an earlier CJK setup.
        lineSpacing = 0.8f;
        statsSpacing = 0;
        creditsSpacing = GUI_SPACING * 2;
        creditsSubSpacing = 2;
        headerOffsetY = 0;

        // The comparison is exact and case-sensitive, and a null language throws
        // NullReferenceException. With GUI_SPACING 5, "Korean" gives lineSpacing 1.0, statsSpacing
        // 5, creditsSpacing 15, creditsSubSpacing 6 and headerOffsetY -3. "English" keeps 0.8, 0,
        // 10, 2 and 0.
        if(language.Equals("ChineseSimplified") || language.Equals("ChineseTraditional") 
                || language.Equals("Korean") || language.Equals("Japanese"))
        {
            buttonTextOffset = new Vector2(0, 0);
            lineSpacing = 1.0f;
            statsSpacing = GUI_SPACING;
            creditsSpacing = GUI_SPACING * 3;
            creditsSubSpacing = 6;
            headerOffsetY = -3;
        }
    }

    /// <summary>
    /// SetupLanguage overwrites these five spacing fields on every call.
    /// </summary>
    public static float lineSpacing = 0.8f;
    public static float statsSpacing = 0;
    public static float creditsSpacing = GUI_SPACING * 2;
    public static float creditsSubSpacing = 2;
    public static float headerOffsetY = 0;
    
    /// <summary>
    /// creditsSpacing copies this value only when it is assigned, so changing GUI_SPACING later
    /// leaves creditsSpacing unchanged until SetupLanguage runs again.
    /// </summary>
    public static float GUI_SPACING = 5;
    public static Color TEXT_GAME_OVER_HIGHLIGHT_COLOR = NMMath.GetColorFromHex(0xE4464C);
    public static Color CREDIT_TEXT_COLOR = NMMath.GetColorFromHex(0xF27900);
    public static Color URL_TEXT_COLOR = NMMath.GetColorFromHex(0x143B1C);
    
    // SPLATTER COLORS
    public static Color[] SPLATTER_COLORS = {
        NMMath.GetColorFromHex(0xCC0115), 
        NMMath.GetColorFromHex(0x1ECC01), 
        NMMath.GetColorFromHex(0x0152CC), 
        NMMath.GetColorFromHex(0xECE903), 
        NMMath.GetColorFromHex(0xD004CE)
    };
    
    /// <summary>
    /// Has no initializer, so it starts at 0.
    /// </summary>
    public static float CLIPPED_GUI_WIDTH; 
}
