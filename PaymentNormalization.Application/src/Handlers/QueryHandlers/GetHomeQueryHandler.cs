/*
 * Passes the query with its merchant filter straight to the entity manager and returns that task
 * unawaited. The summary's counts, totals and Succeeded flag therefore all come from the manager.
 */
using Core.PaymentNormalization.Application.Application;
using Core.PaymentNormalization.Application.Interfaces;
using Core.PaymentNormalization.Application.Wrappers;
using PaymentNormalization.Application.Dtos;
using PaymentNormalization.Application.Queries;

namespace PaymentNormalization.Application.Handlers.QueryHandlers
{
    public class GetHomeQueryHandler : IHandlerWrapper<GetHomeQuery, SummaryReportDto>
    {
        private readonly IEntityManager _entityManager;
        public GetHomeQueryHandler(IEntityManager entityManager)
        {
            _entityManager = entityManager;
        }

        public Task<Response<SummaryReportDto>> Handle(GetHomeQuery request, CancellationToken cancellationToken)
        {
            return _entityManager.GetHomeAsync(request, cancellationToken);
        }
    }
}
