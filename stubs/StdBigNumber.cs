// Small working replacement for the BigNumber library's StdBigNumber (not served by NuGet):
// a whole number of any size over System.Numerics.BigInteger; an unset one is 0.
using System;
using System.Numerics;

namespace BigNumber
{
    public struct StdBigNumber : IComparable<StdBigNumber>
    {
        readonly BigInteger value;

        StdBigNumber(BigInteger value) { this.value = value; }

        public StdBigNumber(string digits) { value = BigInteger.Parse(digits); }

        public static implicit operator StdBigNumber(int number) => new StdBigNumber(new BigInteger(number));

        public static StdBigNumber operator +(StdBigNumber a, StdBigNumber b) => new StdBigNumber(a.value + b.value);
        public static StdBigNumber operator -(StdBigNumber a, StdBigNumber b) => new StdBigNumber(a.value - b.value);
        public static StdBigNumber operator *(StdBigNumber a, StdBigNumber b) => new StdBigNumber(a.value * b.value);
        public static StdBigNumber operator *(StdBigNumber a, int b) => new StdBigNumber(a.value * b);

        /// <summary>Times a fraction such as a revenue multiplier, taken to a millionth; the product rounded down.</summary>
        public static StdBigNumber operator *(StdBigNumber a, double factor) =>
            new StdBigNumber(a.value * new BigInteger(Math.Round(factor * 1000000)) / 1000000);

        public static bool operator ==(StdBigNumber a, StdBigNumber b) => a.value == b.value;
        public static bool operator !=(StdBigNumber a, StdBigNumber b) => a.value != b.value;

        public int CompareTo(StdBigNumber other) => value.CompareTo(other.value);

        public bool ISmaller(StdBigNumber other) => value < other.value;

        public override string ToString() => value.ToString();
    }
}
