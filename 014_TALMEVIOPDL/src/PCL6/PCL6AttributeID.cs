namespace TALMEVIO.PDL.PCL6;

public enum PCL6AttributeID
{
    Unknown = -1,
    PaletteDepth = 2,	// UBYTE
    ColorSpace = 3,	// UBYTE
    NullBrush = 4,	// No attribute value
    NullPen = 5,	// No attribute value
    /// <summary>
    /// Members without a value take the previous value plus one, so PaletteData is 6 and GrayLevel
    /// is 9.
    /// </summary>
    PaletteData,	// UINT16_ARRAY
    PatternSelectID = 8,	// UBYTE
    GrayLevel,	// UBYTE
    RGBColor = 11,	// UBYTE_INTENSITY
    PatternOrigin,	// UINT16_XY
    NewDestinationSize,	// UINT16_XY
    PrimaryArray,	// UINT16_ARRAY
    PrimaryDepth,	// UBYTE
    /// <summary>
    /// From here the explicit values jump. For example, MediaSize is 37 and PageCopies is therefore
    /// 49.
    /// </summary>
    DeviceMatrix = 33,	// SINT16_ARRAY 12 in length
    DitherMatrixDataType,	// UBYTE
    DitherOrigin,	// UINT16_XY
    MediaSize = 37,	// UBYTE
    MediaSource,	// UBYTE
    MediaType,	// UBYTE
    Orientation,	// UBYTE
    PageAngle,	// UINT16
    PageOrigin,	// SINT16_XY
    PageScale,	// UINT16_XY
    ROP3,	// UBYTE
    TxMode,	// SINT16 currently only two allowable values. 0 = Opaque, 1 = transparent
    /// <summary>
    /// CustomMediaSize resets to 47 after TxMode at 44, so SimplexPageMode is 52 and DuplexPageSide
    /// is 54.
    /// </summary>
    CustomMediaSize = 47,	// UINT16_XY
    CustomMediaSizeUnits,	// UBYTE
    PageCopies,	//UINT16
    DitherMatrixSize,	// UINT16_XY
    DitherMatrixDepth,	// UBYTE
    SimplexPageMode,	// UBYTE
    DuplexPageMode,	// UBYTE
    DuplexPageSide,	// UBYTE
    ArcDirection = 65,	// UINT16
    BoundingBox = 66,	// SINT16_XY_XY	
    DashOffset,	// UINT16
    EllipseDimension,	// UINT16_XY
    EndPoint,	// SINT16_XY
    FillMode,	// UINT16
    LineCapStyle,	// UBYTE
    LineJoinStyle,	// UBYTE
    MiterLength,	// UINT16
    LineDashStyle,	// UINT16_ARRAY
    PenWidth,	// UINT16
    Point,	// UINT16_XY
    NumberOfPoints,	// UINT16
    SolidLine,	// No attribute value
    StartPoint,	// SINT16_XY
    PointType,	// UBYTE
    ControlPoint1,	//UINT16_XY
    ControlPoint2,	// UINT16_XY
    ClipRegion = 83,	// UINT16
    ClipMode,	// UBYTE	
    /// <summary>
    /// ColorDepth is 98, so BlockHeight is 99 up to PatternDefineID at 106.
    /// </summary>
    ColorDepth = 98,	// UBYTE
    BlockHeight,	// UINT16
    ColorMapping,	// UBYTE
    CompressMode,	// UBYTE
    DestinationBox,	// UINT16_XY
    DestinationSize,	// UINT16_XY
    PatternPersistence,	// UBYTE
    PatternDefineID,	// UBYTE
    SourceHeight = 107,	// UINT16
    SourceWidth = 108,	// UINT16
    StartLine = 109,	// UINT16
    PadBytesMultiple = 110,	// UINT16
    BlockByteLength = 111,	// UINT16
    NumberOfScanLines = 115,	// UINT16
    CommentData = 129,	// Data
    DataOrg = 130,	// UBYTE
    Measure = 134,	// UBYTE
    SourceType = 136,	// UBYTE
    UnitsPerMeasure = 137,	// UINT16_XY
    StreamName = 139,	// NONE STRING
    StreamDataLength = 140,	// UINT32
    ErrorReport = 143,	// UBYTE
    /// <summary>
    /// CharAngle is 161, so FontName is 168 and TextData is 171.
    /// </summary>
    CharAngle = 161,	// UINT16
    CharCode,	// UINT16
    CharDataSize,	//UBYTE_XY
    CharScale,	// UINT16_XY
    CharShear,	// UINT16_XY
    CharSize,	// UBYTE_XY
    FontHeaderLength,	// UINT16
    FontName,	// NONE String
    FontFormat,	// UBYTE
    SymbolSet,	// UINT16
    TextData,	// DATA
    CharSubModeArray,	// UINT16_ARRAY
    /// <summary>
    /// YSpacingData is 176 and CharBoldValue is 177.
    /// </summary>
    XSpacingData = 175,	// UINT16_ARRAY
    YSpacingData,	// UINT16_ARRAY
    CharBoldValue	// UINT16 values -3000 to +3000	
}
