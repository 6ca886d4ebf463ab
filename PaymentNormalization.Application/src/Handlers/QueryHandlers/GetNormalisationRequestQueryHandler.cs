/*
 * Fetches the DA payers' requests awaiting approval for the query's filter. It returns them in a
 * Response built with data, whose constructor sets Succeeded to true.
 */
using Core.PaymentNormalization.Application.Application;
using Core.PaymentNormalization.Application.Interfaces;
using Core.PaymentNormalization.Application.Wrappers;
using PaymentNormalization.Application.Dtos;
using PaymentNormalization.Application.Queries;

namespace PaymentNormalization.Application.Handlers.QueryHandlers
{
    public class GetNormalisationRequestQueryHandler : IHandlerWrapper<GetNormalisationRequestQuery, List<NormalisationRequestDto>>
    {
        private readonly IEntityManager _entityManager;
        public GetNormalisationRequestQueryHandler(IEntityManager entityManager)
        {
            _entityManager = entityManager;
        }

        public async Task<Response<List<NormalisationRequestDto>>> Handle(GetNormalisationRequestQuery request, CancellationToken cancellationToken)
        {
            var requests = await _entityManager.GetNormalisationRequestForApprovalForDAPayersAsync(request, cancellationToken);
            // Cast throws InvalidCastException if the manager yields any item that is not a
            // NormalisationRequestDto; an item of a derived type passes as it is.
            return new Response<List<NormalisationRequestDto>>(requests.Cast<NormalisationRequestDto>().ToList());
        }
    }
}
