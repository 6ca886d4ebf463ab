/*
 * Passes an UpdateUserAssignedRevenuesCommand and its cancellation token to the entity manager's
 * GetUserRevenuesAsync, waits for it to finish, and then returns a Response that carries no status
 * object.
 */
using Core.PaymentNormalization.Application.Application;
using Core.PaymentNormalization.Application.Interfaces;
using Core.PaymentNormalization.Application.Wrappers;
using MediatR;
using MiLib.Domain;
using PaymentNormalization.Application.Command;

namespace PaymentNormalization.Application.Handlers.CommandHandlers
{
    /// <summary>
    /// Handles UpdateUserAssignedRevenuesCommand.
    /// </summary>
    public class UpdateUserAssignedRevenuesCommandHandler : IHandlerWrapper<UpdateUserAssignedRevenuesCommand, IMiLibResponseStatusDto>
    {
        private readonly IEntityManager _entityManager;
        public UpdateUserAssignedRevenuesCommandHandler(IEntityManager entityManager)
        {
            _entityManager = entityManager;
        }

        public async Task<Response<IMiLibResponseStatusDto>> Handle(UpdateUserAssignedRevenuesCommand request, CancellationToken cancellationToken)
        {
            // Whatever this call returns is not kept; only its completion, or an exception it
            // throws, affects what the caller sees.
            await _entityManager.GetUserRevenuesAsync(request, cancellationToken);
            // Built with the parameterless constructor, so no IMiLibResponseStatusDto reaches the
            // caller from this handler.
            return new Response<IMiLibResponseStatusDto>();
        }
    }
}
