using Core.PaymentNormalization.Application.Application;
using Core.PaymentNormalization.Application.Interfaces;
using Core.PaymentNormalization.Application.Wrappers;
using MediatR;
using MiLib.Domain;
using PaymentNormalization.Application.Command;

namespace PaymentNormalization.Application.Handlers.CommandHandlers
{
    /// <summary>
    /// Handles UpdatePostResetCommand by handing it to the entity manager's password reset.
    /// </summary>
    public class UpdatePostResetCommandHandler : IHandlerWrapper<UpdatePostResetCommand, IMiLibResponseStatusDto>
    {

        private readonly IEntityManager _entityManager;
        public UpdatePostResetCommandHandler(IEntityManager entityManager)
        {
            _entityManager = entityManager;
        }

        public async Task<Response<IMiLibResponseStatusDto>> Handle(UpdatePostResetCommand request, CancellationToken cancellationToken)
        {
            // Any result from the reset is not read. Only a thrown exception changes what the
            // caller sees.
            await _entityManager.PostResetPasswordAsync(request, cancellationToken);
            // Always a new Response with no data set, whatever the reset did.
            return new Response<IMiLibResponseStatusDto>();
        }
    }
}
