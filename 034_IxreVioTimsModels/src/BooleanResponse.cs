/*
 * Response model that adds a success flag to the shared ResponseBase.
 */
namespace IxreVio.Tims.Models
{
    public class BooleanResponse : ResponseBase
    {
        public bool IsSuccess { get; set; }    
    }
}
