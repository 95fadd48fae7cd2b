/*
 * Byte tags for PCL6 value types, grouped by offset from the scalar tag: arrays add 0x08, xy pairs
 * 0x10, boxes 0x20; for example uint16 0xC1 becomes uint16_xy 0xD1.
 */
namespace TALMEVIO.PDL.PCL6;

public enum PCL6DataType : byte
{
    attr_ubyte = 0xF8,
    attr_uint16 = 0xF9,
    embedded_data_length = 0xFA,
    embedded_data_length_byte = 0xFB,
    real32 = 0xC5,
    real32_array = 0xCD,
    real32_box = 0xE5,
    real32_xy = 0xD5,
    sint16 = 0xC3,
    sint16_array = 0xCB,
    sint16_box = 0xE3,
    sint16_xy = 0xD3,
    sint32 = 0xC4,
    sint32_array = 0xCC,
    sint32_box = 0xE4,
    sint32_xy = 0xD4,
    ubyte = 0xC0,
    ubyte_array = 0xC8,
    ubyte_box = 0xE0,
    ubyte_xy = 0xD0,
    uint16 = 0xC1,
    uint16_array = 0xC9,
    uint16_box = 0xE1,
    uint16_xy = 0xD1,
    uint32 = 0xC2,
    uint32_array = 0xCA,
    uint32_box = 0xE2,
    uint32_xy = 0xD2,
}
