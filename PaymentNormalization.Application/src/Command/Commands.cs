/*
 * Request types that MediatR routes to their handlers, each naming the Response payload it gets
 * back. The four user commands built on UserIdCommand add nothing of their own, so only their type
 * decides which handler, and so which action, runs on the given userId.
 */
using Core.PaymentNormalization.Application.Wrappers;
using MiLib.Domain;
using PaymentNormalization.Application.Dtos;
using PaymentNormalization.Domain.Entities.Shared;

namespace PaymentNormalization.Application.Command
{
    public class UpdatePaymentNormalisationCommand : IRequestWrapper<string>
    {
        public NormPaymentRequestDto NormPaymentRequest { get; set; }
        public ServiceUserInfo UserInfo { get; set; }
    }

    /// <summary>
    /// Replies with the library's status DTO; RoleId and RevenueCode are passed on as given, with
    /// no check here.
    /// </summary>
    public class UpdateUserCommand : IRequestWrapper<IMiLibResponseStatusDto>
    {
        /// <summary>
        /// Username of the user who creates this one.
        /// </summary>
        public string CreatedBy { get; set; }
        public string Email { get; set; }
        public string RevenueCode { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int RoleId { get; set; }
        public bool IsNewUser { get; set; }
    }

    /// <summary>
    /// Carries the record's own fields, so their Required rules are checked when it is bound.
    /// </summary>
    public class NormalizationRecordCommand : NormalizationRecord, IRequestWrapper<string>
    {
    }

    /// <summary>
    /// Abstract, so only its named subclasses can be created and sent.
    /// </summary>
    public abstract class UserIdCommand : IRequestWrapper<IMiLibResponseStatusDto>
    {
        public long userId { get; set; }
    }

    public class UpdatePostResetCommand : UserIdCommand
    {
    }

    public class UpdateActivateUserCommand : UserIdCommand
    {
    }

    public class UpdateDeactiveUserCommand : UserIdCommand
    {
    }

    public class UpdateUserAssignedRevenuesCommand : UserIdCommand
    {
    }
}
