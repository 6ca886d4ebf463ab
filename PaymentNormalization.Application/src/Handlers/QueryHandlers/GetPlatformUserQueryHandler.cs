/*
 * Passes the whole query, a PlatformUser with MerchantName and RoleName added, to the entity
 * manager. The non-generic IQueryable it returns is wrapped in a succeeded Response, so this
 * signature does not fix the row type.
 */
using Core.PaymentNormalization.Application.Application;
using Core.PaymentNormalization.Application.Interfaces;
using Core.PaymentNormalization.Application.Wrappers;
using PaymentNormalization.Application.Queries;

namespace PaymentNormalization.Application.Handlers.QueryHandlers
{
    public class GetPlatformUserQueryHandler : IHandlerWrapper<GetPlatformUserQuery, IQueryable>
    {
        private readonly IEntityManager _entityManager;
        public GetPlatformUserQueryHandler(IEntityManager entityManager)
        {
            _entityManager = entityManager;
        }

        public async Task<Response<IQueryable>> Handle(GetPlatformUserQuery request, CancellationToken cancellationToken)
        {
            return new Response<IQueryable>(await _entityManager.GetAllPlatFormUsersAsync(request, cancellationToken));
        }
    }
}
