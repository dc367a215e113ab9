/*
 * Error reply model carrying only a message string.
 */
namespace IxreVio.Tims.Models
{
    public class ErrorResponse
    {
        public string Message { get; set; }    
    }
}
