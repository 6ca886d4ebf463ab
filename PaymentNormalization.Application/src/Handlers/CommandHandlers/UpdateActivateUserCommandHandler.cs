/*
 * Activates the user named by the command's userId through the entity manager and wraps the status
 * it returns in a Response. The command carries only userId, so its type is what routes it here
 * rather than to the handlers of the other UserIdCommand types.
 */
using Core.PaymentNormalization.Application.Application;
using Core.PaymentNormalization.Application.Interfaces;
using Core.PaymentNormalization.Application.Wrappers;
using MiLib.Domain;
using PaymentNormalization.Application.Command;

namespace PaymentNormalization.Application.Handlers.CommandHandlers
{
    /// <summary>
    /// Like the other user commands, passes on whether the manager did it.
    /// </summary>
    public class UpdateActivateUserCommandHandler : IHandlerWrapper<UpdateActivateUserCommand, IMiLibResponseStatusDto>
    {
        private readonly IEntityManager _entityManager;
        public UpdateActivateUserCommandHandler(IEntityManager entityManager)
        {
            _entityManager = entityManager;
        }

        public async Task<Response<IMiLibResponseStatusDto>> Handle(UpdateActivateUserCommand request, CancellationToken cancellationToken)
        {
            var status = await _entityManager.PostToActivateUserAsync(request, cancellationToken);
            return new Response<IMiLibResponseStatusDto>(status);
        }
    }
}
