using System.IO;

using System.Text;



namespace ProjectModule

{

    /// <summary>

    ///     Holds encoding for serialization.

    /// </summary>

    public sealed class StringWriterWithEncoding : StringWriter

    {

        /// <summary>
        /// Reported through Encoding so that an XmlWriter over this writer declares this encoding
        /// instead of UTF-16.
        /// </summary>
        private readonly Encoding encoding;



        /// <summary>

        ///     Constructor.

        /// </summary>

        public StringWriterWithEncoding()

            : this(Encoding.UTF8)

        {

        }



        /// <summary>

        ///     Constructor.

        /// </summary>

        /// <param name="encoding">Encoding.</param>

        public StringWriterWithEncoding(Encoding encoding)

        {

            this.encoding = encoding;

        }



        /// <summary>

        ///     Gets encoding.

        /// </summary>

        public override Encoding Encoding => this.encoding;

    }

}
