/*
 * Response status contracts: a code and message as strings, plus a generic extension adding a
 * success flag and a typed payload.
 */
namespace PaymentNormalization.Application.Interfaces
{
    public interface IResponseStatusDto
    {
        public String StatusCode { get; set; }
        public String StatusMessage { get; set; }
    }

    public interface IResponseStatus<TPrimary> : IResponseStatusDto
    {
        public bool Status { get; set; }
        public TPrimary ResponseObject { get; set; }

    }
}
