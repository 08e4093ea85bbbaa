/*
 * Pairs a byte buffer with a stream so both can be passed as one object.
 */
using System.IO;

public class MyAsyncInfo
{
   public MyAsyncInfo(byte[] array, Stream stream)
   {
       ByteArray = array;
       MyStream = stream;
   }

   public byte[] ByteArray { get; set; }

   public Stream MyStream { get; set; }
}
