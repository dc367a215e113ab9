/*
 * Validation outcome: a flag, a list of messages and a single error string.
 */
using System.Collections.Generic;

namespace IxreVio.Tims.Models
{
    public class ValidationResult
    {
        public bool IsValid { get; set; }

        public List<string> Message { get; set; }

        public string ValidationError { get; set; }
    }
}
