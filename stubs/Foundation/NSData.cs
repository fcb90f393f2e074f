// Stand-in for Xamarin.Mac's Foundation.NSData, which is not served here: a block of bytes.
using System;

namespace Foundation
{
    public class NSData
    {
        private readonly byte[] _bytes;

        private NSData(byte[] bytes)
        {
            _bytes = bytes;
        }

        public static NSData FromArray(byte[] buffer)
        {
            return new NSData((byte[])buffer.Clone());
        }

        public byte[] ToArray()
        {
            return (byte[])_bytes.Clone();
        }

        public nuint Length => (nuint)_bytes.Length;
    }
}
