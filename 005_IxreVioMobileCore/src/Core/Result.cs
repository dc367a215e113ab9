using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.Core
{
    /// <summary>
    /// Outcome of an operation: check Success before anything else; Message carries text for the
    /// user and ErrorCode/ValidationFailureType say why it failed.
    /// </summary>
    public class Result
    {
        #region Properties
        public ErrorCode ErrorCode { get; set; }

        public string Message { get; set; }

        public bool Success { get; set; }

        public ValidationFailureType ValidationFailureType { get; set; }
        #endregion Properties

        #region Factory Methods
        public static Result Fail(ErrorCode errorCode, string message)
        {
            return new Result { ErrorCode = errorCode, Message = message };
        }

        public static Result Succeed()
        {
            return new Result { Success = true };
        }
        #endregion Factory Methods
    }

    /// <summary>
    /// A Result that also carries the value the operation produced.
    /// </summary>
    public class Result<TValue> : Result
    {
        #region Properties
        public TValue Value { get; set; }
        #endregion Properties

        #region Factory Methods
        public new static Result<TValue> Fail(ErrorCode errorCode, string message)
        {
            return new Result<TValue> { ErrorCode = errorCode, Message = message };
        }
        #endregion Factory Methods
    }
}
