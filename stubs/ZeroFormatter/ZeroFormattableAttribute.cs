// Stands in for ZeroFormatter's [ZeroFormattable] class marker. src only marks Banpick.Network with it and never
// calls a ZeroFormatter serializer, so the marker carries no behaviour.
using System;

namespace ZeroFormatter
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public class ZeroFormattableAttribute : Attribute
    {
    }
}
