/*
 * A captured signature held both as image bytes and as the sequence of drawn points.
 */
using System.Collections.Generic;

namespace IxreVio.MobileCore.Models
{
    public class Signature
    {
        #region Property Definitions
        public List<byte> Image { get; set; }
        public IEnumerable<SignatureDrawPoint> Points { get; set; }
        #endregion
    }
}
