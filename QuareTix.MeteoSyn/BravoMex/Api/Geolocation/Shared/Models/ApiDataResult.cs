/*
 * Successful payload wrapper: Status 200, Errors left null, so Success is true.
 */
namespace BravoMex.Api.Geolocation.Shared.Models
{
    public class ApiDataResult<T>
        : GenericApiResult
    {
        public ApiDataResult(T data)
        {
            Status = 200;
            Data = data;
        }

        public T Data { get; set; }
    }
}
