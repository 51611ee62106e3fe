// Stands in for ZeroFormatter's [Index(n)]: the position of a member in a ZeroFormatter record.
using System;

namespace ZeroFormatter
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class IndexAttribute : Attribute
    {
        public int Index;

        public IndexAttribute(int index)
        {
            Index = index;
        }
    }
}
