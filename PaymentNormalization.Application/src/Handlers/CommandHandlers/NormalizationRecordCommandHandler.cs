/*
 * Hands the bound record command to the entity manager and returns its task unawaited, so the
 * manager alone builds the Response. The tests read its Data as the stored record's id.
 */
using Core.PaymentNormalization.Application.Application;
using Core.PaymentNormalization.Application.Interfaces;
using Core.PaymentNormalization.Application.Wrappers;
using PaymentNormalization.Application.Command;

namespace PaymentNormalization.Application.Handlers.CommandHandlers
{
    public class NormalizationRecordCommandHandler : IHandlerWrapper<NormalizationRecordCommand, string>
    {
        private readonly IEntityManager _entityManager;
        public NormalizationRecordCommandHandler(IEntityManager entityManager)
        {
            _entityManager = entityManager;
        }

        public Task<Response<string>> Handle(NormalizationRecordCommand request, CancellationToken cancellationToken)
        {
            return _entityManager.PostNormalizationRecordAsync(request, cancellationToken);
        }
    }
}
