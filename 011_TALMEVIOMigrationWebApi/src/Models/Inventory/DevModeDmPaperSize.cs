using TALMEVIO.Migration.WebApi.Models.Inventory.Configuration;
using ComponentModel = System.ComponentModel;

namespace TALMEVIO.Migration.WebApi.Models.Inventory;

/// <summary>
/// Enumeration for paper sizes.
/// </summary>
/// <remarks>
/// Note: The values were extracted directly from winspool.h.
/// </remarks>
public enum DevModeDmPaperSize : short
{
    /// <summary>Unspecified</summary>
    [ComponentModel.Description("Unspecified")]
    [ShortDescription("Unk")]
    Unspecified = 0,
    /// <summary>DMPAPER_LETTER</summary>
    [ComponentModel.Description("US Letter 8 1/2 x 11 in")]
    [ShortDescription("Letter")]
    DMPAPER_LETTER = 1,
    /// <summary>DMPAPER_LETTERSMALL</summary>
    [ComponentModel.Description("US Letter Small 8 1/2 x 11 in")]
    [ShortDescription("LetterSmall")]
    DMPAPER_LETTERSMALL = 2,
    /// <summary>DMPAPER_TABLOID</summary>
    [ComponentModel.Description("US Tabloid 11 x 17 in")]
    [ShortDescription("Tabloid")]
    DMPAPER_TABLOID = 3,
    /// <summary>DMPAPER_LEDGER</summary>
    [ComponentModel.Description("US Ledger 17 x 11 in")]
    [ShortDescription("Ledger")]
    DMPAPER_LEDGER = 4,
    /// <summary>DMPAPER_LEGAL</summary>
    [ComponentModel.Description("US Legal 8 1/2 x 14 in")]
    [ShortDescription("Legal")]
    DMPAPER_LEGAL = 5,
    /// <summary>DMPAPER_STATEMENT</summary>
    [ComponentModel.Description("US Statement 5 1/2 x 8 1/2 in")]
    [ShortDescription("Statement")]
    DMPAPER_STATEMENT = 6,
    /// <summary>DMPAPER_EXECUTIVE</summary>
    [ComponentModel.Description("US Executive 7 1/4 x 10 1/2 in")]
    [ShortDescription("Executive")]
    DMPAPER_EXECUTIVE = 7,
    /// <summary>DMPAPER_A3</summary>
    [ComponentModel.Description("A3 297 x 420 mm")]
    [ShortDescription("A3")]
    DMPAPER_A3 = 8,
    /// <summary>DMPAPER_A4</summary>
    [ComponentModel.Description("A4 210 x 297 mm")]
    [ShortDescription("A4")]
    DMPAPER_A4 = 9,
    /// <summary>DMPAPER_A4SMALL</summary>
    [ComponentModel.Description("A4 Small 210 x 297 mm")]
    [ShortDescription("A4-Small")]
    DMPAPER_A4SMALL = 10,
    /// <summary>DMPAPER_A5</summary>
    [ComponentModel.Description("A5 148 x 210 mm")]
    [ShortDescription("A5")]
    DMPAPER_A5 = 11,
    /// <summary>DMPAPER_B4</summary>
    [ComponentModel.Description("B4 (JIS) 257 x 364 mm")]
    [ShortDescription("B4")]
    DMPAPER_B4 = 12,
    /// <summary>DMPAPER_B5</summary>
    [ComponentModel.Description("B5 (JIS) 182 x 257 mm")]
    [ShortDescription("B5")]
    DMPAPER_B5 = 13,
    /// <summary>DMPAPER_FOLIO</summary>
    [ComponentModel.Description("Folio 8 1/2 x 13 in")]
    [ShortDescription("Folio")]
    DMPAPER_FOLIO = 14,
    /// <summary>DMPAPER_QUARTO</summary>
    [ComponentModel.Description("Quarto 215 x 275 mm")]
    [ShortDescription("Quarto")]
    DMPAPER_QUARTO = 15,
    /// <summary>DMPAPER_10X14</summary>
    [ComponentModel.Description("10 x 14")]
    [ShortDescription("10x14")]
    DMPAPER_10X14 = 16,
    /// <summary>DMPAPER_11X17</summary>
    [ComponentModel.Description("11 x 17")]
    [ShortDescription("11x17")]
    DMPAPER_11X17 = 17,
    /// <summary>DMPAPER_NOTE</summary>
    [ComponentModel.Description("US Note 8 1/2 x 11 in")]
    [ShortDescription("Note")]
    DMPAPER_NOTE = 18,
    /// <summary>DMPAPER_ENV_9</summary>
    [ComponentModel.Description("US Envelope #9 3 7/8 x 8 7/8")]
    [ShortDescription("Env#9")]
    DMPAPER_ENV_9 = 19,
    /// <summary>DMPAPER_ENV_10</summary>
    [ComponentModel.Description("US Envelope #10 4 1/8 x 9 1/2")]
    [ShortDescription("Env#10")]
    DMPAPER_ENV_10 = 20,
    /// <summary>DMPAPER_ENV_11</summary>
    [ComponentModel.Description("US Envelope #11 4 1/2 x 10 3/8")]
    [ShortDescription("Env#11")]
    DMPAPER_ENV_11 = 21,
    /// <summary>DMPAPER_ENV_12</summary>
    [ComponentModel.Description("US Envelope #12 4 3/4 x 11 in")]
    [ShortDescription("Env#12")]
    DMPAPER_ENV_12 = 22,
    /// <summary>DMPAPER_ENV_14</summary>
    [ComponentModel.Description("US Envelope #14 5 x 11 1/2")]
    [ShortDescription("Env#14")]
    DMPAPER_ENV_14 = 23,
    /// <summary>DMPAPER_CSHEET</summary>
    [ComponentModel.Description("C size sheet")]
    [ShortDescription("C-Size")]
    DMPAPER_CSHEET = 24,
    /// <summary>DMPAPER_DSHEET</summary>
    [ComponentModel.Description("D size sheet")]
    [ShortDescription("D-Size")]
    DMPAPER_DSHEET = 25,
    /// <summary>DMPAPER_ESHEET</summary>
    [ComponentModel.Description("E size sheet")]
    [ShortDescription("E-Size")]
    DMPAPER_ESHEET = 26,
    /// <summary>DMPAPER_ENV_DL</summary>
    [ComponentModel.Description("Envelope DL 110 x 220mm")]
    [ShortDescription("EnvDL110")]
    DMPAPER_ENV_DL = 27,
    /// <summary>DMPAPER_ENV_C5</summary>
    [ComponentModel.Description("Envelope C5 162 x 229 mm")]
    [ShortDescription("EnvC5")]
    DMPAPER_ENV_C5 = 28,
    /// <summary>DMPAPER_ENV_C3</summary>
    [ComponentModel.Description("Envelope C3 324 x 458 mm")]
    [ShortDescription("EnvC3")]
    DMPAPER_ENV_C3 = 29,
    /// <summary>DMPAPER_ENV_C4</summary>
    [ComponentModel.Description("Envelope C4 229 x 324 mm")]
    [ShortDescription("EnvC4")]
    DMPAPER_ENV_C4 = 30,
    /// <summary>DMPAPER_ENV_C6</summary>
    [ComponentModel.Description("Envelope C6 114 x 162 mm")]
    [ShortDescription("EnvC6")]
    DMPAPER_ENV_C6 = 31,
    /// <summary>DMPAPER_ENV_C65</summary>
    [ComponentModel.Description("Envelope C65 114 x 229 mm")]
    [ShortDescription("EnvC65")]
    DMPAPER_ENV_C65 = 32,
    /// <summary>DMPAPER_ENV_B4</summary>
    [ComponentModel.Description("Envelope B4 250 x 353 mm")]
    [ShortDescription("EnvB4")]
    DMPAPER_ENV_B4 = 33,
    /// <summary>DMPAPER_ENV_B5</summary>
    [ComponentModel.Description("Envelope B5 176 x 250 mm")]
    [ShortDescription("EnvB5")]
    DMPAPER_ENV_B5 = 34,
    /// <summary>DMPAPER_ENV_B6</summary>
    [ComponentModel.Description("Envelope B6 176 x 125 mm")]
    [ShortDescription("EnvB6")]
    DMPAPER_ENV_B6 = 35,
    /// <summary>DMPAPER_ENV_ITALY</summary>
    [ComponentModel.Description("Envelope 110 x 230 mm")]
    [ShortDescription("Env110x230")]
    DMPAPER_ENV_ITALY = 36,
    /// <summary>DMPAPER_ENV_MONARCH</summary>
    [ComponentModel.Description("US Envelope Monarch 3.875 x 7.5 in")]
    [ShortDescription("EnvMonarch")]
    DMPAPER_ENV_MONARCH = 37,
    /// <summary>DMPAPER_ENV_PERSONAL</summary>
    [ComponentModel.Description("6 3/4 US Envelope 3 5/8 x 6 1/2 in")]
    [ShortDescription("Env6-3/4")]
    DMPAPER_ENV_PERSONAL = 38,
    /// <summary>DMPAPER_FANFOLD_US</summary>
    [ComponentModel.Description("US Std Fanfold 14 7/8 x 11 in")]
    [ShortDescription("StdFanfold")]
    DMPAPER_FANFOLD_US = 39,
    /// <summary>DMPAPER_FANFOLD_STD_GERMAN</summary>
    [ComponentModel.Description("German Std Fanfold 8 1/2 x 12 in")]
    [ShortDescription("GStdFanfold")]
    DMPAPER_FANFOLD_STD_GERMAN = 40,
    /// <summary>DMPAPER_FANFOLD_LGL_GERMAN</summary>
    [ComponentModel.Description("German Legal Fanfold 8 1/2 x 13 in")]
    [ShortDescription("GLglFanfold")]
    DMPAPER_FANFOLD_LGL_GERMAN = 41,
    /// <summary>DMPAPER_ISO_B4</summary>
    [ComponentModel.Description("B4 (ISO) 250 x 353 mm")]
    [ShortDescription("B4-ISO")]
    DMPAPER_ISO_B4 = 42,
    /// <summary>DMPAPER_JAPANESE_POSTCARD</summary>
    [ComponentModel.Description("Japanese Postcard 100 x 148 mm")]
    [ShortDescription("JpnPostcard")]
    DMPAPER_JAPANESE_POSTCARD = 43,
    /// <summary>DMPAPER_9X11</summary>
    [ComponentModel.Description("9 x 11 in")]
    [ShortDescription("9x11")]
    DMPAPER_9X11 = 44,
    /// <summary>DMPAPER_10X11</summary>
    [ComponentModel.Description("10 x 11 in")]
    [ShortDescription("10x11")]
    DMPAPER_10X11 = 45,
    /// <summary>DMPAPER_15X11</summary>
    [ComponentModel.Description("15 x 11 in")]
    [ShortDescription("15x11")]
    DMPAPER_15X11 = 46,
    /// <summary>DMPAPER_ENV_INVITE</summary>
    [ComponentModel.Description("Envelope Invite 220 x 220 mm")]
    [ShortDescription("EnvInvite")]
    DMPAPER_ENV_INVITE = 47,
    /// <summary>DMPAPER_RESERVED_48</summary>
    [ComponentModel.Description("RESERVED--DO NOT USE")]
    [ShortDescription("Rsrvd48")]
    DMPAPER_RESERVED_48 = 48,
    /// <summary>DMPAPER_RESERVED_49</summary>
    [ComponentModel.Description("RESERVED--DO NOT USE")]
    [ShortDescription("Rsrvd49")]
    DMPAPER_RESERVED_49 = 49,
    /// <summary>DMPAPER_LETTER_EXTRA</summary>
    [ComponentModel.Description("US Letter Extra 9 1/2 x 12 in")]
    [ShortDescription("LetterExtra")]
    DMPAPER_LETTER_EXTRA = 50,
    /// <summary>DMPAPER_LEGAL_EXTRA</summary>
    [ComponentModel.Description("US Legal Extra 9 1/2 x 15 in")]
    [ShortDescription("LegalExtra")]
    DMPAPER_LEGAL_EXTRA = 51,
    /// <summary>DMPAPER_TABLOID_EXTRA</summary>
    [ComponentModel.Description("US Tabloid Extra 11.69 x 18 in")]
    [ShortDescription("TabloidXtra")]
    DMPAPER_TABLOID_EXTRA = 52,
    /// <summary>DMPAPER_A4_EXTRA</summary>
    [ComponentModel.Description("A4 Extra 9.27 x 12.69 in")]
    [ShortDescription("A4-Extra")]
    DMPAPER_A4_EXTRA = 53,
    /// <summary>DMPAPER_LETTER_TRANSVERSE</summary>
    [ComponentModel.Description("Letter Transverse 8 1/2 x 11 in")]
    [ShortDescription("LetterTvrs")]
    DMPAPER_LETTER_TRANSVERSE = 54,
    /// <summary>DMPAPER_A4_TRANSVERSE</summary>
    [ComponentModel.Description("A4 Transverse 210 x 297 mm")]
    [ShortDescription("A4-Tvrs")]
    DMPAPER_A4_TRANSVERSE = 55,
    /// <summary>DMPAPER_LETTER_EXTRA_TRANSVERSE</summary>
    [ComponentModel.Description("Letter Extra Transverse 9 1/2 x 12 in")]
    [ShortDescription("LetterXTvrs")]
    DMPAPER_LETTER_EXTRA_TRANSVERSE = 56,
    /// <summary>DMPAPER_A_PLUS</summary>
    [ComponentModel.Description("SuperA/SuperA/A4 227 x 356 mm")]
    [ShortDescription("SuperA/A4")]
    DMPAPER_A_PLUS = 57,
    /// <summary>DMPAPER_B_PLUS</summary>
    [ComponentModel.Description("SuperB/SuperB/A3 305 x 487 mm")]
    [ShortDescription("SuperB/A3")]
    DMPAPER_B_PLUS = 58,
    /// <summary>DMPAPER_LETTER_PLUS</summary>
    [ComponentModel.Description("US Letter Plus 8.5 x 12.69 in")]
    [ShortDescription("LetterPlus")]
    DMPAPER_LETTER_PLUS = 59,
    /// <summary>DMPAPER_A4_PLUS</summary>
    [ComponentModel.Description("A4 Plus 210 x 330 mm")]
    [ShortDescription("A4-Plus")]
    DMPAPER_A4_PLUS = 60,
    /// <summary>DMPAPER_A5_TRANSVERSE</summary>
    [ComponentModel.Description("A5 Transverse 148 x 210 mm")]
    [ShortDescription("A5-Tvrs")]
    DMPAPER_A5_TRANSVERSE = 61,
    /// <summary>DMPAPER_B5_TRANSVERSE</summary>
    [ComponentModel.Description("B5 (JIS) Transverse 182 x 257 mm")]
    [ShortDescription("B5-Tvrs")]
    DMPAPER_B5_TRANSVERSE = 62,
    /// <summary>DMPAPER_A3_EXTRA</summary>
    [ComponentModel.Description("A3 Extra 322 x 445 mm")]
    [ShortDescription("A3-Extra")]
    DMPAPER_A3_EXTRA = 63,
    /// <summary>DMPAPER_A5_EXTRA</summary>
    [ComponentModel.Description("A5 Extra 174 x 235 mm")]
    [ShortDescription("A5-Extra")]
    DMPAPER_A5_EXTRA = 64,
    /// <summary>DMPAPER_B5_EXTRA</summary>
    [ComponentModel.Description("B5 (ISO) Extra 201 x 276 mm")]
    [ShortDescription("B5-Extra")]
    DMPAPER_B5_EXTRA = 65,
    /// <summary>DMPAPER_A2</summary>
    [ComponentModel.Description("A2 420 x 594 mm")]
    [ShortDescription("A2")]
    DMPAPER_A2 = 66,
    /// <summary>DMPAPER_A3_TRANSVERSE</summary>
    [ComponentModel.Description("A3 Transverse 297 x 420 mm")]
    [ShortDescription("A3-Tvrs")]
    DMPAPER_A3_TRANSVERSE = 67,
    /// <summary>DMPAPER_A3_EXTRA_TRANSVERSE</summary>
    [ComponentModel.Description("A3 Extra Transverse 322 x 445 mm")]
    [ShortDescription("A3-XTvrs")]
    DMPAPER_A3_EXTRA_TRANSVERSE = 68,
    /// <summary>DMPAPER_DBL_JAPANESE_POSTCARD</summary>
    [ComponentModel.Description("Japanese Double Postcard 200 x 148 mm")]
    [ShortDescription("JpnDblPost")]
    DMPAPER_DBL_JAPANESE_POSTCARD = 69,
    /// <summary>DMPAPER_A6</summary>
    [ComponentModel.Description("A6 105 x 148 mm")]
    [ShortDescription("A6")]
    DMPAPER_A6 = 70,
    /// <summary>DMPAPER_JENV_KAKU2</summary>
    [ComponentModel.Description("Japanese Envelope Kaku #2")]
    [ShortDescription("JpnEnvK#2")]
    DMPAPER_JENV_KAKU2 = 71,
    /// <summary>DMPAPER_JENV_KAKU3</summary>
    [ComponentModel.Description("Japanese Envelope Kaku #3")]
    [ShortDescription("JpnEnvK#3")]
    DMPAPER_JENV_KAKU3 = 72,
    /// <summary>DMPAPER_JENV_CHOU3</summary>
    [ComponentModel.Description("Japanese Envelope Chou #3")]
    [ShortDescription("JpnEnvC#3")]
    DMPAPER_JENV_CHOU3 = 73,
    /// <summary>DMPAPER_JENV_CHOU4</summary>
    [ComponentModel.Description("Japanese Envelope Chou #4")]
    [ShortDescription("JpnEnvC#4")]
    DMPAPER_JENV_CHOU4 = 74,
    /// <summary>DMPAPER_LETTER_ROTATED</summary>
    [ComponentModel.Description("Letter Rotated 11 x 8 1/2 11 in")]
    [ShortDescription("LetterR")]
    DMPAPER_LETTER_ROTATED = 75,
    /// <summary>DMPAPER_A3_ROTATED</summary>
    [ComponentModel.Description("A3 Rotated 420 x 297 mm")]
    [ShortDescription("A3-R")]
    DMPAPER_A3_ROTATED = 76,
    /// <summary>DMPAPER_A4_ROTATED</summary>
    [ComponentModel.Description("A4 Rotated 297 x 210 mm")]
    [ShortDescription("A4-R")]
    DMPAPER_A4_ROTATED = 77,
    /// <summary>DMPAPER_A5_ROTATED</summary>
    [ComponentModel.Description("A5 Rotated 210 x 148 mm")]
    [ShortDescription("A5-R")]
    DMPAPER_A5_ROTATED = 78,
    /// <summary>DMPAPER_B4_JIS_ROTATED</summary>
    [ComponentModel.Description("B4 (JIS) Rotated 364 x 257 mm")]
    [ShortDescription("B4-R")]
    DMPAPER_B4_JIS_ROTATED = 79,
    /// <summary>DMPAPER_B5_JIS_ROTATED</summary>
    [ComponentModel.Description("B5 (JIS) Rotated 257 x 182 mm")]
    [ShortDescription("B5-R")]
    DMPAPER_B5_JIS_ROTATED = 80,
    /// <summary>DMPAPER_JAPANESE_POSTCARD_ROTATED</summary>
    [ComponentModel.Description("Japanese Postcard Rotated 148 x 100 mm")]
    [ShortDescription("JpnPostR")]
    DMPAPER_JAPANESE_POSTCARD_ROTATED = 81,
    /// <summary>DMPAPER_DBL_JAPANESE_POSTCARD_ROTATED</summary>
    [ComponentModel.Description("Double Japanese Postcard Rotated 148 x 200 mm")]
    [ShortDescription("DblJpnPostR")]
    DMPAPER_DBL_JAPANESE_POSTCARD_ROTATED = 82,
    /// <summary>DMPAPER_A6_ROTATED</summary>
    [ComponentModel.Description("A6 Rotated 148 x 105 mm")]
    [ShortDescription("A6-R")]
    DMPAPER_A6_ROTATED = 83,
    /// <summary>DMPAPER_JENV_KAKU2_ROTATED</summary>
    [ComponentModel.Description("Japanese Envelope Kaku #2 Rotated")]
    [ShortDescription("JpnEnvK#2R")]
    DMPAPER_JENV_KAKU2_ROTATED = 84,
    /// <summary>DMPAPER_JENV_KAKU3_ROTATED</summary>
    [ComponentModel.Description("Japanese Envelope Kaku #3 Rotated")]
    [ShortDescription("JpnEnvK#3R")]
    DMPAPER_JENV_KAKU3_ROTATED = 85,
    /// <summary>DMPAPER_JENV_CHOU3_ROTATED</summary>
    [ComponentModel.Description("Japanese Envelope Chou #3 Rotated")]
    [ShortDescription("JpnEnvC#3R")]
    DMPAPER_JENV_CHOU3_ROTATED = 86,
    /// <summary>DMPAPER_JENV_CHOU4_ROTATED</summary>
    [ComponentModel.Description("Japanese Envelope Chou #4 Rotated")]
    [ShortDescription("JpnEnvC#4R")]
    DMPAPER_JENV_CHOU4_ROTATED = 87,
    /// <summary>DMPAPER_B6_JIS</summary>
    [ComponentModel.Description("B6 (JIS) 128 x 182 mm")]
    [ShortDescription("B6")]
    DMPAPER_B6_JIS = 88,
    /// <summary>DMPAPER_B6_JIS_ROTATED</summary>
    [ComponentModel.Description("B6 (JIS) Rotated 182 x 128 mm")]
    [ShortDescription("B6-R")]
    DMPAPER_B6_JIS_ROTATED = 89,
    /// <summary>DMPAPER_12X11</summary>
    [ComponentModel.Description("12 x 11 in")]
    [ShortDescription("12x11")]
    DMPAPER_12X11 = 90,
    /// <summary>DMPAPER_JENV_YOU4</summary>
    [ComponentModel.Description("Japanese Envelope You #4")]
    [ShortDescription("JpnEnvY#4")]
    DMPAPER_JENV_YOU4 = 91,
    /// <summary>DMPAPER_JENV_YOU4_ROTATED</summary>
    [ComponentModel.Description("Japanese Envelope You #4 Rotated")]
    [ShortDescription("JpnEnvY#4R")]
    DMPAPER_JENV_YOU4_ROTATED = 92,
    /// <summary>DMPAPER_P16K</summary>
    [ComponentModel.Description("PRC 16K 146 x 215 mm")]
    [ShortDescription("PRC-16K")]
    DMPAPER_P16K = 93,
    /// <summary>DMPAPER_P32K</summary>
    [ComponentModel.Description("PRC 32K 97 x 151 mm")]
    [ShortDescription("PRC-32K")]
    DMPAPER_P32K = 94,
    /// <summary>DMPAPER_P32KBIG</summary>
    [ComponentModel.Description("PRC 32K(Big) 97 x 151 mm")]
    [ShortDescription("PRC-32KB")]
    DMPAPER_P32KBIG = 95,
    /// <summary>DMPAPER_PENV_1</summary>
    [ComponentModel.Description("PRC Envelope #1 102 x 165 mm")]
    [ShortDescription("PRC-Env#1")]
    DMPAPER_PENV_1 = 96,
    /// <summary>DMPAPER_PENV_2</summary>
    [ComponentModel.Description("PRC Envelope #2 102 x 176 mm")]
    [ShortDescription("PRC-Env#2")]
    DMPAPER_PENV_2 = 97,
    /// <summary>DMPAPER_PENV_3</summary>
    [ComponentModel.Description("PRC Envelope #3 125 x 176 mm")]
    [ShortDescription("PRC-Env#3")]
    DMPAPER_PENV_3 = 98,
    /// <summary>DMPAPER_PENV_4</summary>
    [ComponentModel.Description("PRC Envelope #4 110 x 208 mm")]
    [ShortDescription("PRC-Env#4")]
    DMPAPER_PENV_4 = 99,
    /// <summary>DMPAPER_PENV_5</summary>
    [ComponentModel.Description("PRC Envelope #5 110 x 220 mm")]
    [ShortDescription("PRC-Env#5")]
    DMPAPER_PENV_5 = 100,
    /// <summary>DMPAPER_PENV_6</summary>
    [ComponentModel.Description("PRC Envelope #6 120 x 230 mm")]
    [ShortDescription("PRC-Env#6")]
    DMPAPER_PENV_6 = 101,
    /// <summary>DMPAPER_PENV_7</summary>
    [ComponentModel.Description("PRC Envelope #7 160 x 230 mm")]
    [ShortDescription("PRC-Env#7")]
    DMPAPER_PENV_7 = 102,
    /// <summary>DMPAPER_PENV_8</summary>
    [ComponentModel.Description("PRC Envelope #8 120 x 309 mm")]
    [ShortDescription("PRC-Env#8")]
    DMPAPER_PENV_8 = 103,
    /// <summary>DMPAPER_PENV_9</summary>
    [ComponentModel.Description("PRC Envelope #9 229 x 324 mm")]
    [ShortDescription("PRC-Env#9")]
    DMPAPER_PENV_9 = 104,
    /// <summary>DMPAPER_PENV_10</summary>
    [ComponentModel.Description("PRC Envelope #10 324 x 458 mm")]
    [ShortDescription("PRC-Env#10")]
    DMPAPER_PENV_10 = 105,
    /// <summary>DMPAPER_P16K_ROTATED</summary>
    [ComponentModel.Description("PRC 16K Rotated")]
    [ShortDescription("PRC-16KR")]
    DMPAPER_P16K_ROTATED = 106,
    /// <summary>DMPAPER_P32K_ROTATED</summary>
    [ComponentModel.Description("PRC 32K Rotated")]
    [ShortDescription("PRC-32KR")]
    DMPAPER_P32K_ROTATED = 107,
    /// <summary>DMPAPER_P32KBIG_ROTATED</summary>
    [ComponentModel.Description("PRC 32K(Big) Rotated")]
    [ShortDescription("PRC-32KBR")]
    DMPAPER_P32KBIG_ROTATED = 108,
    /// <summary>DMPAPER_PENV_1_ROTATED</summary>
    [ComponentModel.Description("PRC Envelope #1 Rotated 165 x 102 mm")]
    [ShortDescription("PRC-Env#1R")]
    DMPAPER_PENV_1_ROTATED = 109,
    /// <summary>DMPAPER_PENV_2_ROTATED</summary>
    [ComponentModel.Description("PRC Envelope #2 Rotated 176 x 102 mm")]
    [ShortDescription("PRC-Env#2R")]
    DMPAPER_PENV_2_ROTATED = 110,
    /// <summary>DMPAPER_PENV_3_ROTATED</summary>
    [ComponentModel.Description("PRC Envelope #3 Rotated 176 x 125 mm")]
    [ShortDescription("PRC-Env#3R")]
    DMPAPER_PENV_3_ROTATED = 111,
    /// <summary>DMPAPER_PENV_4_ROTATED</summary>
    [ComponentModel.Description("PRC Envelope #4 Rotated 208 x 110 mm")]
    [ShortDescription("PRC-Env#4R")]
    DMPAPER_PENV_4_ROTATED = 112,
    /// <summary>DMPAPER_PENV_5_ROTATED</summary>
    [ComponentModel.Description("PRC Envelope #5 Rotated 220 x 110 mm")]
    [ShortDescription("PRC-Env#5R")]
    DMPAPER_PENV_5_ROTATED = 113,
    /// <summary>DMPAPER_PENV_6_ROTATED</summary>
    [ComponentModel.Description("PRC Envelope #6 Rotated 230 x 120 mm")]
    [ShortDescription("PRC-Env#6R")]
    DMPAPER_PENV_6_ROTATED = 114,
    /// <summary>DMPAPER_PENV_7_ROTATED</summary>
    [ComponentModel.Description("PRC Envelope #7 Rotated 230 x 160 mm")]
    [ShortDescription("PRC-Env#7R")]
    DMPAPER_PENV_7_ROTATED = 115,
    /// <summary>DMPAPER_PENV_8_ROTATED</summary>
    [ComponentModel.Description("PRC Envelope #8 Rotated 309 x 120 mm")]
    [ShortDescription("PRC-Env#8R")]
    DMPAPER_PENV_8_ROTATED = 116,
    /// <summary>DMPAPER_PENV_9_ROTATED</summary>
    [ComponentModel.Description("PRC Envelope #9 Rotated 324 x 229 mm")]
    [ShortDescription("PRC-Env#9R")]
    DMPAPER_PENV_9_ROTATED = 117,
    /// <summary>DMPAPER_PENV_10_ROTATED</summary>
    [ComponentModel.Description("PRC Envelope #10 Rotated 458 x 324 mm")]
    [ShortDescription("PRC-Env#10R")]
    DMPAPER_PENV_10_ROTATED = 118
}
