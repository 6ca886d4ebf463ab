/*
 * Handles UpdatePaymentNormalisationCommand by passing the command and its cancellation token to
 * the injected entity manager. It returns that manager's string response unchanged; all the work
 * and any error handling happen in the manager.
 */
using Core.PaymentNormalization.Application.Application;
using Core.PaymentNormalization.Application.Interfaces;
using Core.PaymentNormalization.Application.Wrappers;
using MediatR;
using PaymentNormalization.Application.Command;

namespace PaymentNormalization.Application.Handlers.CommandHandlers
{
    public class UpdatePaymentNormalisationCommandHandler : IHandlerWrapper<UpdatePaymentNormalisationCommand, string>
    {

        private readonly IEntityManager _entityManager;
        public UpdatePaymentNormalisationCommandHandler(IEntityManager entityManager)
        {
            _entityManager = entityManager;
        }

        public async Task<Response<string>> Handle(UpdatePaymentNormalisationCommand request, CancellationToken cancellationToken)
        {
            // Any exception thrown by the manager propagates to the caller unhandled.
            return await _entityManager.PostPaymentNormalisationAsync(request, cancellationToken);
        }
    }
}
