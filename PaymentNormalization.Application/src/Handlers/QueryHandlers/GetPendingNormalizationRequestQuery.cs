/*
 * Three field-less queries share one handler class, which MediatR finds through each
 * IHandlerWrapper interface it implements, so each query type reaches its own Handle overload.
 * Each overload awaits a parameterless entity-manager method and wraps the list in a Response
 * built with data, which marks it succeeded. An exception from the manager is not caught here.
 */
using Core.PaymentNormalization.Application.Application;
using Core.PaymentNormalization.Application.Interfaces;
using Core.PaymentNormalization.Application.Wrappers;
using PaymentNormalization.Application.Dtos;

namespace PaymentNormalization.Application.Handlers.QueryHandlers
{
    /// <summary>
    /// Pending normalisation requests: all of them, those of DA payers, or those of AG payers.
    /// </summary>
    public class GetPendingNormalizationRequestQuery : IRequestWrapper<List<NormalisationRequestDto>>
    {
    }

    /// <summary>
    /// Has no fields, so nothing the caller sends narrows the list it gets.
    /// </summary>
    public class GetNormalisationRequestDAQuery : IRequestWrapper<List<NormalisationRequestDto>>
    {
    }

    public class GetNormalisationRequestAGQuery : IRequestWrapper<List<NormalisationRequestDto>>
    {
    }

    public class GetPendingNormalizationRequestQueryHandler :
        IHandlerWrapper<GetPendingNormalizationRequestQuery, List<NormalisationRequestDto>>,
        IHandlerWrapper<GetNormalisationRequestDAQuery, List<NormalisationRequestDto>>,
        IHandlerWrapper<GetNormalisationRequestAGQuery, List<NormalisationRequestDto>>
    {
        private readonly IEntityManager _entityManager;
        public GetPendingNormalizationRequestQueryHandler(IEntityManager entityManager)
        {
            _entityManager = entityManager;
        }

        /// <summary>
        /// Neither the query nor the token reaches the manager, so the result depends only on
        /// stored state.
        /// </summary>
        public async Task<Response<List<NormalisationRequestDto>>> Handle(GetPendingNormalizationRequestQuery request, CancellationToken cancellationToken)
        {
            return new Response<List<NormalisationRequestDto>>(await _entityManager.GetPendingNormalizationRequestList());
        }

        public async Task<Response<List<NormalisationRequestDto>>> Handle(GetNormalisationRequestDAQuery request, CancellationToken cancellationToken)
        {
            return new Response<List<NormalisationRequestDto>>(await _entityManager.GetNormalisationRequestForApprovalForDAPayers());
        }

        public async Task<Response<List<NormalisationRequestDto>>> Handle(GetNormalisationRequestAGQuery request, CancellationToken cancellationToken)
        {
            return new Response<List<NormalisationRequestDto>>(await _entityManager.GetNormalisationRequestForApprovalForAGPayers());
        }
    }
}
