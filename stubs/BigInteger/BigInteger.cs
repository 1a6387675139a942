// Stand-in for the vendored arbitrary-precision BigInteger class that ActivationForm's key check calls
// (modPow, modInverse, getBytes, IntValue, TryParse over a key alphabet). It does the real arithmetic
// through System.Numerics.BigInteger; values are unsigned big-endian byte strings.
using System;
using Num = System.Numerics.BigInteger;

public class BigInteger
{
    private readonly Num value;

    private BigInteger(Num value)
    {
        this.value = value;
    }

    /// <summary>Reads unsigned big-endian bytes.</summary>
    public BigInteger(byte[] data)
    {
        byte[] little = new byte[data.Length + 1];
        for (int i = 0; i < data.Length; i++)
            little[i] = data[data.Length - 1 - i];
        value = new Num(little);
    }

    public static implicit operator BigInteger(int value)
    {
        return new BigInteger(new Num(value));
    }

    public static BigInteger operator *(BigInteger a, BigInteger b) { return new BigInteger(a.value * b.value); }
    public static BigInteger operator %(BigInteger a, BigInteger b) { return new BigInteger(a.value % b.value); }
    public static bool operator <(BigInteger a, BigInteger b) { return a.value < b.value; }
    public static bool operator >(BigInteger a, BigInteger b) { return a.value > b.value; }
    public static bool operator ==(BigInteger a, BigInteger b) { return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && !ReferenceEquals(b, null) && a.value == b.value); }
    public static bool operator !=(BigInteger a, BigInteger b) { return !(a == b); }

    public override bool Equals(object obj)
    {
        BigInteger other = obj as BigInteger;
        return !ReferenceEquals(other, null) && other.value == value;
    }

    public override int GetHashCode()
    {
        return value.GetHashCode();
    }

    public BigInteger modPow(BigInteger exponent, BigInteger modulus)
    {
        return new BigInteger(Num.ModPow(value, exponent.value, modulus.value));
    }

    /// <summary>The inverse modulo <paramref name="modulus"/>; throws when there is none.</summary>
    public BigInteger modInverse(BigInteger modulus)
    {
        Num r0 = modulus.value, r1 = Num.Remainder(value, modulus.value);
        Num t0 = Num.Zero, t1 = Num.One;
        while (!r1.IsZero)
        {
            Num q = Num.Divide(r0, r1);
            Num r2 = r0 - q * r1;
            r0 = r1;
            r1 = r2;
            Num t2 = t0 - q * t1;
            t0 = t1;
            t1 = t2;
        }
        if (!r0.IsOne)
            throw new ArithmeticException("No inverse!");
        if (t0.Sign < 0)
            t0 += modulus.value;
        return new BigInteger(t0);
    }

    /// <summary>Unsigned big-endian bytes, without leading zero bytes.</summary>
    public byte[] getBytes()
    {
        byte[] little = value.ToByteArray();
        int length = little.Length;
        while (length > 1 && little[length - 1] == 0)
            length--;
        byte[] result = new byte[length];
        for (int i = 0; i < length; i++)
            result[i] = little[length - 1 - i];
        return result;
    }

    /// <summary>The low 32 bits.</summary>
    public int IntValue()
    {
        return (int)(uint)(value & uint.MaxValue);
    }

    /// <summary>Reads <paramref name="text"/> as digits in base alphabet.Length, each digit being its character's place in the alphabet.</summary>
    public static bool TryParse(string text, char[] alphabet, out BigInteger result)
    {
        result = null;
        Num number = Num.Zero;
        foreach (char c in text)
        {
            int digit = Array.IndexOf(alphabet, c);
            if (digit < 0)
                return false;
            number = number * alphabet.Length + digit;
        }
        result = new BigInteger(number);
        return true;
    }
}
