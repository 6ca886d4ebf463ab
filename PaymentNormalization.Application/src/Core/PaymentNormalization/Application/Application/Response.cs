using PaymentNormalization.Application.Interfaces;

namespace Core.PaymentNormalization.Application.Application
{
    /// <summary>
    /// Built with data it has succeeded; built empty, or with only a Message, it has not; built from a
    /// status, it has when the status code is ResponseStatusEntity.SuccessCode.
    /// </summary>
    public class Response<T>
    {
        public Response()
        {
        }

        public Response(T data, string message = null)
        {
            Succeeded = true;
            Data = data;
            Message = message;
        }

        public Response(ResponseStatusEntity status)
        {
            Succeeded = status.StatusCode == ResponseStatusEntity.SuccessCode;
            Message = status.StatusMessage;
        }

        public bool Succeeded { get; set; }
        public string Message { get; set; }
        public T Data { get; set; }
    }

    public class ResponseStatusEntity : IResponseStatusDto
    {
        public const string SuccessCode = "00";

        public string StatusCode { get; set; }
        public string StatusMessage { get; set; }
    }
}
