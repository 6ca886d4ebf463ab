/*
 * Declares the contract for payment normalization, periodic normalization, defaulter reports,
 * rebates and platform user administration; nothing here implements it. Results come back in three
 * shapes: Response<T> wrappers, ResponseStatusEntity for user actions, and bare lists or
 * queryables, so callers handle each shape differently. Only some members take a
 * CancellationToken, and date filters are passed as strings rather than DateTime.
 */
using Core.PaymentNormalization.Application.Application;
using PaymentNormalization.Application.Command;
using PaymentNormalization.Application.Dtos;
using PaymentNormalization.Application.Dtos.User;
using PaymentNormalization.Application.Enums;
using PaymentNormalization.Application.Queries;
using PaymentNormalization.Domain.Entities;

namespace Core.PaymentNormalization.Application.Interfaces
{
    public interface IEntityManager
    {
        /// <summary>
        /// Filters travel in the query object, and the list comes back wrapped in Response&lt;T&gt;
        /// rather than bare.
        /// </summary>
        Task<Response<List<DefaulterSummaryReportDto>>> GetSummaryReportAsync(GetSummaryReportListQuery request, CancellationToken cancellationToken);
        Task<Response<string>> PostPaymentNormalisationAsync(UpdatePaymentNormalisationCommand request, CancellationToken cancellationToken);
        Task<Response<DefaulterPeriodicNormalizationRequestDetailsDto>> GetPeriodicNormalizationRequestByIdAsync(long PeriodicNormalizationRequestDetailsId, CancellationToken cancellationToken);
        /// <summary>
        /// The id is optional and defaults to null, so a call with no argument is valid; unlike
        /// most async members here it takes no CancellationToken.
        /// </summary>
        Task<Response<string>> SendAssessmentToRepository(long? periodicNormalizationRequestDetailsId = null);

        Task<string> GetAgentAddress(string payerId);
        /// <summary>
        /// Returns an IQueryable rather than a list, so callers can compose further filters before
        /// enumerating.
        /// </summary>
        Task<IQueryable<NormalisationRequestDto>> GetNormalisationRequestAsync();
        Task<ResponseStatusEntity> ProcessCreateUserDataAsync(UpdateUserCommand request, CancellationToken cancellationToken);
        Task<ResponseStatusEntity> PostResetPasswordAsync(UpdatePostResetCommand request, CancellationToken cancellationtoken);
        Task<Response<string>> PostNormalizationRecordAsync(NormalizationRecordCommand request, CancellationToken cancellationtoken);
        Task<ResponseStatusEntity> PostToDeActivateUserAsync(UpdateDeactiveUserCommand request, CancellationToken cancellationtoken);
        Task<ResponseStatusEntity> PostToActivateUserAsync(UpdateActivateUserCommand request, CancellationToken cancellationtoken);
        Task<List<string>> GetUserRevenuesAsync(UpdateUserAssignedRevenuesCommand request, CancellationToken cancellationtoken);
        Task<Response<SummaryReportDto>> GetHomeAsync(GetHomeQuery request, CancellationToken cancellation);
        /// <summary>
        /// The non-generic IQueryable carries no element type, so callers must cast or use
        /// Cast&lt;T&gt;() to read rows; the AG counterpart returns
        /// IQueryable&lt;NormalisationRequestDto&gt;.
        /// </summary>
        Task<IQueryable> GetNormalisationRequestForApprovalForDAPayersAsync(GetNormalisationRequestQuery request, CancellationToken cancellation);
        Task<IQueryable<NormalisationRequestDto>> GetNormalisationRequestForApprovalForAGPayersAsync();
        /// <summary>
        /// Also non-generic, so the row type is not fixed by this signature.
        /// </summary>
        Task<IQueryable> GetAllPlatFormUsersAsync(GetPlatformUserQuery request, CancellationToken cancellation);
        Task<List<UserRole>> GetUserRoleAsync();
        Task<List<CollectionReport>> GetNormalizedPaymentAsync(GetNormalisationRequestQuery request, CancellationToken cancellation);
        Task<List<CollectionReportModelDto>> GetPaymentNormalizationWithoutPeriodAsync(string merchantCode, string revenueCode, string startDate, string endDate);
        Task<List<UnNormalizedPaymentReportDto>> GetUnNormalizedPaymentWithDateAsync(string startDate, string endDate);
        Task<List<CollectionReportDto>> GetNormalizedpaymentByPayRefNoListAsync(string payerUtin);
        Task<List<Datum>> GetTaxAgentListAsync();
        Task<List<CollectionReport>> GetSelectedPaymentDetailsListAsync(string payRef);
        /// <summary>
        /// Takes a payment reference and yields a list of PaymentPeriodDto; the overload below
        /// accepts such a list plus ServiceUserInfo and returns UpdateCollectionReportDto, so the
        /// types let the two be called in that order.
        /// </summary>
        Task<List<PaymentPeriodDto>> ProcessPeriodicTransactionAsync(string payRef);
        Task<List<PeriodicNormalizationRequestsDto>> GetPeriodicNormalizationRequestsListAsync(string startDate, string endDate);
        Task<List<PeriodicNormalizationRequestDetailsDto>> GetPeriodicNormalizationRequestDetailsListAsync(string periodId);
        /// <summary>
        /// Synchronous and keyed by a numeric userId, unlike GetUserRevenuesAsync, which takes a
        /// command object.
        /// </summary>
        List<NameValue<string>> GetUserRevenues(long userId);
        Task<Response<string>> ComputeDefaultersList();
        UserSettings GetUserSettings(string username);
        List<NameValue<int>> GetPayerTypes();
        /// <summary>
        /// Payer type and approval status arrive as strings rather than PayerType or another enum,
        /// so callers must pass their text form.
        /// </summary>
        Task<List<PayerNormalizedRequestStatusDto>> GetNormalizedPaymentsReport(string startDate, string endDate, string payerTypeValue, string approvalStatusValue);
        Task<List<CollectionReportModelDto>> GetPayerPeriodicNormalizationList(string startDate, string endDate);
        Task<List<PayerPeriodicNormalizedReportDto>> GetPayerPeriodicNormalizedReport(string startDate, string endDate, string payerUtin);
        Task<List<PeriodicNormalizationRequestsDto>> GetPeriodicNormalizationRequestsList(string startDate, string endDate);
        Task<List<PeriodicNormalizationRequestDetailsDto>> GetPeriodicNormalizationRequestDetailsLists(string periodId);
        Task<List<CollectionReportModelDto>> GetPayerPeriodicNormalizationLists();
        int ProcessPeriodicDenormalization(long periodicNormId);
        Task<List<CollectionReportModelDto>> GetPaymentNormalizationWithoutPeriod(string startDate, string endDate);
        Task<List<CollectionReport>> GetNormalizedpaymentByPayRefNoList(string payerUtin, string startDate, string endDate);
        Task<List<CollectionReport>> GetSelectedPaymentDetailsList(string paymentRef);
        Task<UpdateCollectionReportDto> ProcessPeriodicTransactionAsync(List<PaymentPeriodDto> paymentPeriods, ServiceUserInfo userInfo);
        Task<List<NormalisationRequestDto>> GetPendingNormalizationRequestList();
        Task<List<NormalisationRequestDto>> GetNormalisationRequestForApprovalForAGPayers();
        Task<List<NormalisationRequestDto>> GetNormalisationRequestForApprovalForDAPayers();
        /// <summary>
        /// A single approvalStatus applies to every id in requestIds, so approving some and
        /// rejecting others takes separate calls.
        /// </summary>
        Task<Response<string>> PostNormalisationRequestForApproval(List<long> requestIds, bool approvalStatus, ServiceUserInfo userInfo);
        Task<Response<string>> CreateDefaulterRebate(CreateRebateRequest request);
        /// <summary>
        /// RebateStatusEnum members include All = 1 and Pending = 4; the parameterless
        /// GetAllPendingRebateRequest sits beside this one.
        /// </summary>
        Task<Response<List<RebateResponseModel>>> GetAllRebateRequest(RebateStatusEnum status);
        Task<Response<List<RebateResponseModel>>> GetAllPendingRebateRequest();
        Task<Response<RebateResponseModel>> GetRebateRequestById(long id);
        Task<Response<List<RebateRequestDocument>>> GetRebateRequestDocumentsByRebateId(long id);
        /// <summary>
        /// The decision is one bool per rebate id, returned inside a Response&lt;string&gt;.
        /// </summary>
        Task<Response<string>> ApproveDefaulterRebate(long id, bool isApproved);
        Task<Response<bool>> VerifyDemandNoticeCanRebate(long id);
    }
}
