using System;
using System.Runtime.InteropServices;

namespace TALMEVIO.DataTypes;


/// <summary>
/// Represents a 128-bit unsigned integer value, supporting operations for increment, decrement, comparison, and serialization to and from byte arrays.
/// Provides methods for arithmetic and conversion, with explicit control over byte order.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct UInt128 : IComparable<UInt128>
{
    public ulong HighBits;
    public ulong LowBits;
        
    public void Increment()
    {
        LowBits++;
        if (LowBits == 0)
        {
            HighBits++;
            if (HighBits == 0)
            {
                throw new OverflowException();
            }
        }
    }

    public void Decrement()
    {
        LowBits--;
        if (LowBits == ulong.MaxValue)
        {
            HighBits--;
            if (HighBits == ulong.MaxValue)
            {
                throw new OverflowException();
            }
        }
    }

    public void FromBytes(byte[] bytes_, bool isLittleEndian_ = true)
    {
        if (bytes_.Length != 16)
        {
            throw new ArgumentException("Length of big endian bytes must be 16");
        }

        byte[] lowArray = new byte[8];
        byte[] highArray = new byte[8];
            
        Array.Copy(bytes_, 0, lowArray, 0, 8);
        Array.Copy(bytes_, 8, highArray, 0, 8);
        
        if (BitConverter.IsLittleEndian != isLittleEndian_)
        {
            Array.Reverse(lowArray);
            Array.Reverse(highArray);
        }

        if (isLittleEndian_)
        {
            HighBits = BitConverter.ToUInt64(highArray, 0);
            LowBits = BitConverter.ToUInt64(lowArray, 0);
        }
        else
        {
            HighBits = BitConverter.ToUInt64(lowArray, 0);
            LowBits = BitConverter.ToUInt64(highArray, 0);   
        }
    }

    public byte[] ToBytes(bool littleEndian_ = true)
    {
        byte[] lowArray = BitConverter.GetBytes(HighBits);
        byte[] highArray = BitConverter.GetBytes(LowBits);
        byte[] result = new byte[16];
        
        if (BitConverter.IsLittleEndian != littleEndian_)
        {
            Array.Reverse(lowArray);
            Array.Reverse(highArray);
        }

        if (littleEndian_)
        {
            Array.Copy(highArray, result, 8);
            Array.Copy(lowArray, 0, result, 8, 8);
        }
        else
        {
            Array.Copy(lowArray, result, 8);
            Array.Copy(highArray, 0, result, 8, 8);   
        }

        return result;
    }
        
    public int CompareTo(UInt128 other)
    {
        int compareHigh = HighBits.CompareTo(other.HighBits);
        
        if (compareHigh == 0)
        {
            return LowBits.CompareTo(other.LowBits);
        }
            
        return compareHigh;
    }

    public UInt128 Add(UInt128 other)
    {
        ulong carry = 0;

        try
        {
            ulong low1Low2 = checked(LowBits + other.LowBits);
        }
        catch (OverflowException)
        {
            carry = 1;
        }

        return new UInt128
               {
                   HighBits = HighBits + other.HighBits + carry,
                   LowBits = LowBits + other.LowBits
               };
    }
    
    
    public UInt128 Subtract(UInt128 other)
    {
        ulong carry = 0;

        try
        {
            ulong low1Low2 = checked(LowBits - other.LowBits);
        }
        catch (OverflowException)
        {
            carry = 1;
        }

        var high = HighBits - (other.HighBits + carry);
        var low = LowBits - other.LowBits;

        return new UInt128
               {
                   HighBits = high,
                   LowBits = low
               };
    }
}
