/*
 * Handles UpdatePostResetCommand by asking the injected entity manager to reset a password. It
 * wraps the returned status object in a Response for the caller.
 */
using Core.PaymentNormalization.Application.Application;
using Core.PaymentNormalization.Application.Interfaces;
using Core.PaymentNormalization.Application.Wrappers;
using MediatR;
using MiLib.Domain;
using PaymentNormalization.Application.Command;

namespace PaymentNormalization.Application.Handlers.CommandHandlers
{
    public class UpdatePostResetCommandHandler : IHandlerWrapper<UpdatePostResetCommand, IMiLibResponseStatusDto>
    {

        private readonly IEntityManager _entityManager;
        public UpdatePostResetCommandHandler(IEntityManager entityManager)
        {
            _entityManager = entityManager;
        }

        public async Task<Response<IMiLibResponseStatusDto>> Handle(UpdatePostResetCommand request, CancellationToken cancellationToken)
        {
            // The reset's status says whether it was done; its message is passed on.
            var status = await _entityManager.PostResetPasswordAsync(request, cancellationToken);
            // The status is wrapped whether or not the reset succeeded, so callers must inspect
            // the status itself to tell success from failure.
            return new Response<IMiLibResponseStatusDto>(status);
        }
    }
}
