// Stand-in for the Anti-Cheat Toolkit's obscured types (CodeStage.AntiCheat.ObscuredTypes): only the
// members this project calls. Not the toolkit's code; the value is held plainly, with no encryption.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// No cheat detection is done here, unlike the toolkit, whose obscured values can report
    /// tampered memory to its cheating detector.
    /// </summary>
    public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>
    {
        readonly int value;
        ObscuredInt(int value) { this.value = value; }
        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt o) { return o.value; }
        public static ObscuredInt operator ++(ObscuredInt o) { return new ObscuredInt(o.value + 1); }
        public static ObscuredInt operator --(ObscuredInt o) { return new ObscuredInt(o.value - 1); }
        public bool Equals(ObscuredInt other) { return value == other.value; }
        public int CompareTo(ObscuredInt other) { return value.CompareTo(other.value); }
        public override bool Equals(object obj) { return obj is ObscuredInt o ? Equals(o) : obj is int i && i == value; }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(); }
        public string ToString(string format) { return value.ToString(format); }
    }

    public struct ObscuredFloat : IEquatable<ObscuredFloat>, IComparable<ObscuredFloat>
    {
        readonly float value;
        ObscuredFloat(float value) { this.value = value; }
        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat o) { return o.value; }
        public bool Equals(ObscuredFloat other) { return value.Equals(other.value); }
        public int CompareTo(ObscuredFloat other) { return value.CompareTo(other.value); }
        public override bool Equals(object obj) { return obj is ObscuredFloat o ? Equals(o) : obj is float f && f.Equals(value); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(); }
        public string ToString(string format) { return value.ToString(format); }
    }

    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        readonly bool value;
        ObscuredBool(bool value) { this.value = value; }
        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool o) { return o.value; }
        public bool Equals(ObscuredBool other) { return value == other.value; }
        public override bool Equals(object obj) { return obj is ObscuredBool o ? Equals(o) : obj is bool b && b == value; }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(); }
    }
}
