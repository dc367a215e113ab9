using System.Collections.Generic;
using System.Linq;

namespace IxreVio.MobileCore.Core
{
    /// <summary>
    /// Turns results from one form into another.
    /// </summary>
    public static class ResultTranslator
    {
        /// <summary>
        /// For searches that expect at most one match: the outcome is kept and the value is the
        /// first item, or null when the list is null or empty.
        /// </summary>
        public static Result<TValue> TranslateListResultToSingleResult<TValue>(this Result<List<TValue>> result)
        {
            return new Result<TValue>
            {
                ErrorCode = result.ErrorCode,
                Message = result.Message,
                Success = result.Success,
                ValidationFailureType = result.ValidationFailureType,
                Value = result.Value == null ? default : result.Value.FirstOrDefault()
            };
        }
    }
}
