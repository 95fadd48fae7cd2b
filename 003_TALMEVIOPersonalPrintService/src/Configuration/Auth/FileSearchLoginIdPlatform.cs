/*
 * Flag values for operating systems that can be combined with bitwise OR; Any sets every bit
 * except the sign bit.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;

namespace TALMEVIO.PersonalPrint.Service.Configuration.Auth
{
    [Flags]
    public enum FileSearchLoginIdPlatform
    {
        None = 0,
        Windows = 1,
        Linux = 2,
        Mac = 4,
        Any = int.MaxValue
    }
}
