// Stand-in for Mono.Android (the phone's OS): Java.Nio.ByteBuffer wraps a byte array.
namespace Java.Nio
{
    public class ByteBuffer
    {
        private ByteBuffer(byte[] array)
        {
            this.Array = array;
        }

        internal byte[] Array { get; }

        public static ByteBuffer Wrap(byte[] array)
        {
            return new ByteBuffer(array);
        }
    }
}
