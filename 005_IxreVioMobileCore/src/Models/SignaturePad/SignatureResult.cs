/*
 * Holds the outcome of a signature capture: a cancelled flag, the drawn points, and a deferred way
 * to get the signature stream.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace IxreVio.MobileCore.Models.SignaturePad
{
    public class SignatureResult
    {
        #region Fields

        /// <summary>
        /// A function is kept instead of a stream, so the stream is produced only when GetStream is
        /// called.
        /// </summary>
        private readonly Func<Stream> mGetStreamFunc;

        #endregion Fields

        #region Constructors

        public SignatureResult(bool cancelled, Func<Stream> getStream, IEnumerable<DrawPoint> points)
        {
            Cancelled = cancelled;
            Points = points;
            mGetStreamFunc = getStream;
        }

        #endregion

        #region Properties

        public bool Cancelled { get; }

        public IEnumerable<DrawPoint> Points { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Each call runs the stored function again and rewinds whatever stream it returns to
        /// position zero, so reading starts from the beginning. It is virtual, so a subclass can
        /// supply the stream another way.
        /// </summary>
        public virtual Stream GetStream()
        {
            var stream = mGetStreamFunc.Invoke();
            stream.Position = 0;
            return stream;
        }

        #endregion
    }
}
