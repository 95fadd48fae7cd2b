/*
 * Holds a byte sequence that policy text can name by its Alias. Clone builds a new HexByteArray
 * from the bytes, so the copy never shares the original's Hex object.
 */
using System;using System.Collections.Generic;using System.Text.RegularExpressions;using System.Xml.Serialization;
using TALMEVIO.Policy.Enforcer.Serialization;
namespace TALMEVIO.Policy.Enforcer.Commands
{
    public class EscapeSequence : ICloneable
    {
        public string Alias { get; set; }

        public HexByteArray Hex { get; set; }

        public object Clone()
        {
            return new EscapeSequence()
            {
                Alias = Alias,
                Hex = new HexByteArray((byte[])Hex)
            };
        }
    }
}
