// Stand-in for Spring.Http.Converters' ByteArrayHttpMessageConverter: a body of any media type
// as its bytes.
using System.IO;

namespace Spring.Http.Converters
{
    public class ByteArrayHttpMessageConverter : HttpMessageConverter<byte[]>
    {
        public ByteArrayHttpMessageConverter()
            : base(new MediaType("application", "octet-stream"), new MediaType("*", "*"))
        {
        }

        protected override byte[] ReadInternal(Stream body)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                body.CopyTo(memory);
                return memory.ToArray();
            }
        }

        protected override void WriteInternal(byte[] content, Stream body)
        {
            body.Write(content, 0, content.Length);
        }
    }
}
