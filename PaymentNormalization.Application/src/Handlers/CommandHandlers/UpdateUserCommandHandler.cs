/*
 * Handles UpdateUserCommand by handing it to the entity manager's ProcessCreateUserDataAsync,
 * which saves the user data. It wraps the status returned in a Response for the caller.
 */
using Core.PaymentNormalization.Application.Application;
using Core.PaymentNormalization.Application.Interfaces;
using Core.PaymentNormalization.Application.Wrappers;
using MediatR;
using MiLib.Domain;
using PaymentNormalization.Application.Command;

namespace PaymentNormalization.Application.Handlers.CommandHandlers
{
    public class UpdateUserCommandHandler : IHandlerWrapper<UpdateUserCommand, IMiLibResponseStatusDto>
    {
          
        private readonly IEntityManager _entityManager;
        public UpdateUserCommandHandler(IEntityManager entityManager)
        {
            _entityManager = entityManager;
        }

        public async Task<Response<IMiLibResponseStatusDto>> Handle(UpdateUserCommand request, CancellationToken cancellationToken)
        {
            // The manager's status says whether the user was saved; its message is passed on.
            var status = await _entityManager.ProcessCreateUserDataAsync(request, cancellationToken);
            // The status is wrapped regardless of outcome, so the caller distinguishes success
            // from failure through the status rather than through the Response.
            return new Response<IMiLibResponseStatusDto>(status);
        }
    }
}
