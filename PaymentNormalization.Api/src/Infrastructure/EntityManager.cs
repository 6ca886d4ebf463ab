/*
 * Implements IEntityManager over one EF Core context for users, payment normalisation requests,
 * collected payments, periodic splits and rebates. A normalisation request row is written per
 * payment with IsApproved null, which marks it pending. Deciding it sets IsApproved, and an
 * approval also copies the payer onto the collection report and sets NormalisedBy, which the
 * payment queries use to tell normalised payments apart. Normalised payments can be split into
 * period amounts, stored as a header plus detail rows and removed by soft deletion through
 * IsDeleted. Rebate requests point at one detail row, and many public members are thin wrappers
 * over shared private query builders.
 */
using Core.PaymentNormalization.Application.Application;
using Core.PaymentNormalization.Application.Common.Extensions;
using Core.PaymentNormalization.Application.Interfaces;
using Microsoft.EntityFrameworkCore;
using PaymentNormalization.Application.Command;
using PaymentNormalization.Application.Dtos;
using PaymentNormalization.Application.Dtos.User;
using PaymentNormalization.Application.Enums;
using PaymentNormalization.Application.Queries;
using PaymentNormalization.Domain.Entities;
using PaymentNormalization.Domain.Entities.Shared;
using UserType = PaymentNormalization.Application.Enums.UserType;

namespace Infrastructure.PaymentNormalization.Persistence
{
    public class EntityManager : IEntityManager
    {
        /// <summary>
        /// Used by every member; because the context is registered per scope, a SaveChangesAsync
        /// call here also persists anything earlier calls on the same context left pending.
        /// </summary>
        private readonly PaymentNormalizationDbContext _context;

        public EntityManager(PaymentNormalizationDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Fixed two-entry list taken from PayerType, not read from the database; its Value is the
        /// integer that normalisation requests store as PayerType.
        /// </summary>
        public List<NameValue<int>> GetPayerTypes() =>
        [
            new NameValue<int> { Name = "Direct Assessment", Value = (int)PayerType.DA },
            new NameValue<int> { Name = "Agent", Value = (int)PayerType.AG }
        ];

        #region Users

        /// <summary>
        /// Name and Value both hold the revenue code.
        /// </summary>
        public List<NameValue<string>> GetUserRevenues(long userId) =>
            RevenueCodes(userId).Select(code => new NameValue<string> { Name = code, Value = code }).ToList();

        /// <summary>
        /// Runs the same query as GetUserRevenues, asynchronously, for the command's userId.
        /// </summary>
        public Task<List<string>> GetUserRevenuesAsync(UpdateUserAssignedRevenuesCommand request, CancellationToken cancellationtoken) =>
            RevenueCodes(request.userId).ToListAsync(cancellationtoken);

        /// <summary>
        /// Unexecuted query shared by both revenue lookups, so they filter the same way; a user
        /// with no revenues gives an empty list.
        /// </summary>
        private IQueryable<string> RevenueCodes(long userId) =>
            _context.UserRevenues.Where(revenue => revenue.UserId == userId).Select(revenue => revenue.RevenueCode);

        public UserSettings GetUserSettings(string username)
        {
            // Returns null when no user has this username; otherwise a second query fills
            // RevenueCodes.
            var user = _context.PlatformUsers.FirstOrDefault(user => user.Username == username);
            return user == null ? null : new UserSettings
            {
                UserId = user.UserId,
                Username = user.Username,
                FirstName = user.FirstName,
                LastName = user.LastName,
                Email = user.Email,
                MerchantCode = user.MerchantCode,
                RoleId = user.RoleId,
                RevenueCodes = RevenueCodes(user.UserId).ToList()
            };
        }

        /// <summary>
        /// Creates or edits a user found by email, as IsNewUser selects; a rejected request returns
        /// status "01" with a message, and a saved one returns the success code.
        /// </summary>
        public async Task<ResponseStatusEntity> ProcessCreateUserDataAsync(UpdateUserCommand request, CancellationToken cancellationToken)
        {
            // The lookup runs in both branches: a match blocks creation and a miss blocks editing.
            var user = await _context.PlatformUsers.FirstOrDefaultAsync(user => user.Email == request.Email, cancellationToken);
            if (request.IsNewUser)
            {
                if (user != null) return Status("01", $"A user with email {request.Email} already exists");
                // The new user takes the merchant code of the user named in CreatedBy; if that
                // username matches nobody, MerchantCode stays null.
                var creator = await _context.PlatformUsers.FirstOrDefaultAsync(creator => creator.Username == request.CreatedBy, cancellationToken);
                // Username is set equal to the email.
                user = new PlatformUser
                {
                    Username = request.Email,
                    Email = request.Email,
                    FirstName = request.FirstName,
                    LastName = request.LastName,
                    RoleId = request.RoleId,
                    MerchantCode = creator?.MerchantCode,
                    CreatedBy = request.CreatedBy,
                    CreatedDate = DateTime.Now
                };
                // The user is never added to PlatformUsers directly: adding this revenue row makes
                // EF Core track the referenced new user as Added too, so the save below inserts
                // both. Without this line the new user would not be saved.
                _context.UserRevenues.Add(new UserRevenues { PlatformUser = user, RevenueCode = request.RevenueCode, CreatedBy = request.CreatedBy, CreatedDate = DateTime.Now });
            }
            else
            {
                if (user == null) return Status("01", $"No user has email {request.Email}");
                // An edit changes only the names and the role; email, username, merchant code and
                // revenues keep their values.
                user.FirstName = request.FirstName;
                user.LastName = request.LastName;
                user.RoleId = request.RoleId;
            }
            // One save covers either branch; a failing save throws instead of returning a status.
            await _context.SaveChangesAsync(cancellationToken);
            return Status(ResponseStatusEntity.SuccessCode, "Saved");
        }

        /// <summary>
        /// Returns the account to the not-yet-set password state and clears the failed-attempt and
        /// lockout data, through the shared find, change and save helper.
        /// </summary>
        public Task<ResponseStatusEntity> PostResetPasswordAsync(UpdatePostResetCommand request, CancellationToken cancellationtoken) =>
            UpdateUserAsync(request.userId, user =>
            {
                user.PasswordHash = null;
                user.IsSetPassword = false;
                user.AccessFailedCount = 0;
                user.LockoutEnabled = false;
                user.LockoutDate = null;
            }, cancellationtoken);

        /// <summary>
        /// Activation and deactivation only set IsActive, through the same helper.
        /// </summary>
        public Task<ResponseStatusEntity> PostToActivateUserAsync(UpdateActivateUserCommand request, CancellationToken cancellationtoken) =>
            UpdateUserAsync(request.userId, user => user.IsActive = true, cancellationtoken);

        public Task<ResponseStatusEntity> PostToDeActivateUserAsync(UpdateDeactiveUserCommand request, CancellationToken cancellationtoken) =>
            UpdateUserAsync(request.userId, user => user.IsActive = false, cancellationtoken);

        /// <summary>
        /// Finds the user by primary key, applies the caller's change to the tracked entity and
        /// saves; an unknown id returns "01" and saves nothing.
        /// </summary>
        private async Task<ResponseStatusEntity> UpdateUserAsync(long userId, Action<PlatformUser> change, CancellationToken cancellationToken)
        {
            var user = await _context.PlatformUsers.FindAsync([userId], cancellationToken);
            if (user == null) return Status("01", $"User {userId} was not found");
            change(user);
            await _context.SaveChangesAsync(cancellationToken);
            return Status(ResponseStatusEntity.SuccessCode, "Saved");
        }

        /// <summary>
        /// Builds the status object that every user write returns; "01" is the failure code used
        /// throughout.
        /// </summary>
        private static ResponseStatusEntity Status(string code, string message) => new() { StatusCode = code, StatusMessage = message };

        /// <summary>
        /// A null or empty MerchantCode lists every user; otherwise only that merchant's users are
        /// listed.
        /// </summary>
        public async Task<IQueryable> GetAllPlatFormUsersAsync(GetPlatformUserQuery request, CancellationToken cancellation)
        {
            var users = await _context.PlatformUsers
                .Where(user => string.IsNullOrEmpty(request.MerchantCode) || user.MerchantCode == request.MerchantCode)
                .OrderBy(user => user.UserId).ToListAsync(cancellation);
            // The projection runs in memory after ToListAsync, and AsQueryable wraps a list, so
            // any filtering, sorting or paging the caller adds also runs in memory. A RoleId that
            // matches no UserType member shows its number as RoleName.
            return users.Select(user => new
            {
                user.UserId,
                user.Username,
                user.FirstName,
                user.LastName,
                user.Email,
                user.MerchantCode,
                user.RoleId,
                RoleName = ((UserType)user.RoleId).ToString(),
                user.IsActive,
                user.IsSetPassword,
                user.LockoutEnabled,
                user.AccessFailedCount,
                user.LockoutDate,
                user.LastLoginDate,
                user.IsActivationRequired,
                user.ActivationTypeId,
                user.CreatedBy,
                user.CreatedDate
            }).AsQueryable();
        }

        /// <summary>
        /// The role list comes from the UserType enum, one entry per member, returned as an already
        /// completed task.
        /// </summary>
        public Task<List<UserRole>> GetUserRoleAsync() =>
            Task.FromResult(Enum.GetValues<UserType>().Select(type => new UserRole { RoleId = (int)type, RoleName = type.ToString() }).ToList());

        #endregion

        #region Normalisation requests

        /// <summary>
        /// Files one pending normalisation request per referenced payment; all of them share a new
        /// TransactionId, which is returned as the response data.
        /// </summary>
        public async Task<Response<string>> PostPaymentNormalisationAsync(UpdatePaymentNormalisationCommand request, CancellationToken cancellationToken)
        {
            var payer = request.NormPaymentRequest;
            // Duplicate references collapse, and a null payer or payment list becomes empty.
            // Example: references A, B, A become A and B, and one request row is written for each.
            var paymentRefs = payer?.Payments?.Select(payment => payment.PaymentRefNumber).Distinct().ToList() ?? [];
            if (paymentRefs.Count == 0) return new Response<string> { Message = "No payments to normalise" };
            // Every check runs before any row is added, so a rejected call writes nothing.
            var payments = await _context.CollectionReports.Where(payment => paymentRefs.Contains(payment.PaymentRefNumber)).ToListAsync(cancellationToken);
            // Any reference without a collection report stops the whole call. Example: with A and
            // B requested and only A stored, the message names B.
            var unknown = paymentRefs.Except(payments.Select(payment => payment.PaymentRefNumber)).FirstOrDefault();
            if (unknown != null) return new Response<string> { Message = $"Payment {unknown} was not found" };

            var transactionId = Guid.NewGuid();
            // Payer details come from the request and payment details from the stored report, with
            // a null Amount recorded as 0. IsApproved keeps its default, which the approval
            // queries read as pending.
            _context.NormalisationRequests.AddRange(payments.Select(payment => new NormalisationRequests
            {
                MerchantCode = payment.MerchantCode,
                PayerUtin = payer.PayerUtin,
                PayerName = payer.PayerName,
                PayerType = payer.PayerType,
                PaymentRefNumber = payment.PaymentRefNumber,
                PaymentAmount = payment.Amount ?? 0,
                PaymentName = payment.PaymentName,
                PaymentDate = payment.PaymentDate,
                RevenueCode = payment.RevenueCode,
                RevenueName = payment.RevenueName,
                RequestedBy = request.UserInfo?.Username,
                RequestedDate = DateTime.Now,
                TransactionId = transactionId
            }));
            await _context.SaveChangesAsync(cancellationToken);
            // The message counts the payments, and the data is the transaction id.
            return new Response<string>(transactionId.ToString(), $"{payments.Count} payment(s) sent for approval");
        }

        public Task<IQueryable<NormalisationRequestDto>> GetNormalisationRequestAsync() => Task.FromResult(Requests<NormalisationRequestDto>());

        /// <summary>
        /// Shared unexecuted projection ordered by id; the generic parameter lets
        /// PayerNormalizedRequestStatusDto, which derives from NormalisationRequestDto, reuse the
        /// same field mapping.
        /// </summary>
        private IQueryable<T> Requests<T>() where T : NormalisationRequestDto, new() =>
            _context.NormalisationRequests.OrderBy(request => request.NormalisationRequestId).Select(request => new T
            {
                NormalisationRequestId = request.NormalisationRequestId,
                MerchantCode = request.MerchantCode,
                PayerUtin = request.PayerUtin,
                PayerName = request.PayerName,
                PaymentRefNumber = request.PaymentRefNumber,
                PaymentAmount = request.PaymentAmount,
                PaymentName = request.PaymentName,
                PaymentDate = request.PaymentDate,
                RevenueCode = request.RevenueCode,
                RevenueName = request.RevenueName,
                RequestedBy = request.RequestedBy,
                RequestedDate = request.RequestedDate,
                PayerType = request.PayerType,
                IsApproved = request.IsApproved,
                ApprovedBy = request.ApprovedBy,
                ApprovedDate = request.ApprovedDate,
                ApprovedComments = request.ApprovedComments,
                TransactionId = request.TransactionId
            });

        /// <summary>
        /// Pending means IsApproved is null; the optional payer type is cast to the integer stored
        /// on the row, and null keeps every type.
        /// </summary>
        private async Task<IQueryable<NormalisationRequestDto>> PendingRequestsAsync(PayerType? payerType = null)
        {
            var payerTypeValue = (int?)payerType;
            return (await GetNormalisationRequestAsync()).Where(request => request.IsApproved == null && (payerTypeValue == null || request.PayerType == payerTypeValue));
        }

        public async Task<List<NormalisationRequestDto>> GetPendingNormalizationRequestList() => await (await PendingRequestsAsync()).ToListAsync();

        /// <summary>
        /// Pending direct-assessment requests, narrowed to one merchant unless MerchantCode is
        /// empty, returned as a non-generic IQueryable.
        /// </summary>
        public async Task<IQueryable> GetNormalisationRequestForApprovalForDAPayersAsync(GetNormalisationRequestQuery request, CancellationToken cancellation) =>
            (await PendingRequestsAsync(PayerType.DA)).Where(pending => string.IsNullOrEmpty(request.MerchantCode) || pending.MerchantCode == request.MerchantCode);

        /// <summary>
        /// Passes an empty query, so no merchant filter applies; Cast restores the element type
        /// that the non-generic IQueryable lost.
        /// </summary>
        public async Task<List<NormalisationRequestDto>> GetNormalisationRequestForApprovalForDAPayers() =>
            await (await GetNormalisationRequestForApprovalForDAPayersAsync(new GetNormalisationRequestQuery(), default)).Cast<NormalisationRequestDto>().ToListAsync();

        public Task<IQueryable<NormalisationRequestDto>> GetNormalisationRequestForApprovalForAGPayersAsync() => PendingRequestsAsync(PayerType.AG);

        public async Task<List<NormalisationRequestDto>> GetNormalisationRequestForApprovalForAGPayers() => await (await GetNormalisationRequestForApprovalForAGPayersAsync()).ToListAsync();

        /// <summary>
        /// Approves or rejects a batch of requests at once.
        /// </summary>
        public async Task<Response<string>> PostNormalisationRequestForApproval(List<long> requestIds, bool approvalStatus, ServiceUserInfo userInfo)
        {
            if (requestIds == null || requestIds.Count == 0) return new Response<string> { Message = "No normalisation request to decide" };
            // Only ids that are still pending are loaded, so ids already decided or unknown are
            // skipped without error, and the count returned covers only the rows changed.
            var requests = await _context.NormalisationRequests.Where(request => requestIds.Contains(request.NormalisationRequestId) && request.IsApproved == null).ToListAsync();
            foreach (var request in requests)
            {
                request.IsApproved = approvalStatus;
                request.ApprovedBy = userInfo?.Username;
                request.ApprovedDate = DateTime.Now;
                // An approval looks the collection report up with the payment reference as its
                // key; a rejection skips the lookup and leaves the report as it was.
                var payment = approvalStatus ? await _context.CollectionReports.FindAsync(request.PaymentRefNumber) : null;
                if (payment != null)
                {
                    // Copying the payer and setting NormalisedBy is what the payment queries later
                    // read as normalised, through NormalisedBy not being null.
                    payment.PayerUtin = request.PayerUtin;
                    payment.PayerName = request.PayerName;
                    payment.NormalisedBy = userInfo?.Username;
                }
            }
            // One save writes every decision and report change together.
            await _context.SaveChangesAsync();
            // Example: five ids sent, two of them already decided, approval true: three rows
            // change and the message reads "3 request(s) approved".
            return new Response<string>(requests.Count.ToString(), $"{requests.Count} request(s) {(approvalStatus ? "approved" : "rejected")}");
        }

        public async Task<Response<string>> PostNormalizationRecordAsync(NormalizationRecordCommand request, CancellationToken cancellationtoken)
        {
            var record = new NormalizationRecord();
            // SetValues copies each command property whose name matches a record property; the
            // other record properties keep their defaults.
            _context.Entry(record).CurrentValues.SetValues(request);
            _context.NormalizationRecords.Add(record);
            await _context.SaveChangesAsync(cancellationtoken);
            // RecordId is read only after SaveChangesAsync has run.
            return new Response<string>(record.RecordId.ToString(), "Normalisation record saved");
        }

        /// <summary>
        /// Dashboard totals for one merchant, or for all merchants when merchantCode is empty; each
        /// figure is a separate database query over the same filtered payments.
        /// </summary>
        public async Task<Response<SummaryReportDto>> GetHomeAsync(GetHomeQuery request, CancellationToken cancellation)
        {
            var merchantCode = request.merchantCode;
            var payments = _context.CollectionReports.Where(payment => string.IsNullOrEmpty(merchantCode) || payment.MerchantCode == merchantCode);
            // A null amount sum is reported as 0, and pending requests are counted with the same
            // merchant filter.
            return new Response<SummaryReportDto>(new SummaryReportDto
            {
                TotalPayments = await payments.CountAsync(cancellation),
                TotalAmount = await payments.SumAsync(payment => payment.Amount, cancellation) ?? 0,
                NormalisedPayments = await payments.CountAsync(payment => payment.NormalisedBy != null, cancellation),
                PendingRequests = await _context.NormalisationRequests.CountAsync(pending => pending.IsApproved == null && (string.IsNullOrEmpty(merchantCode) || pending.MerchantCode == merchantCode), cancellation)
            });
        }

        /// <summary>
        /// Report of normalisation requests filtered by requested date, payer type and approval
        /// state; every filter is optional.
        /// </summary>
        public async Task<List<PayerNormalizedRequestStatusDto>> GetNormalizedPaymentsReport(string startDate, string endDate, string payerTypeValue, string approvalStatusValue)
        {
            // A null bound leaves that side of the range open, and the upper bound is exclusive.
            DateTime? from = startDate.ToDate(), to = endDate.ToEndOfDate();
            var requests = Requests<PayerNormalizedRequestStatusDto>().Where(request => (from == null || request.RequestedDate >= from) && (to == null || request.RequestedDate < to));
            // A payer type that is not an integer, empty included, applies no payer filter.
            if (int.TryParse(payerTypeValue, out var payerType)) requests = requests.Where(request => request.PayerType == payerType);
            // "pending" in any letter case keeps undecided rows, "true" or "false" keeps that
            // decision, and any other value applies no approval filter.
            if (string.Equals(approvalStatusValue, "pending", StringComparison.OrdinalIgnoreCase)) requests = requests.Where(request => request.IsApproved == null);
            else if (bool.TryParse(approvalStatusValue, out var isApproved)) requests = requests.Where(request => request.IsApproved == isApproved);
            return await requests.ToListAsync();
        }

        #endregion

        #region Collected payments

        /// <summary>
        /// Payments paid within the range whose NormalisedBy is still null, meaning no approval has
        /// copied a payer onto them.
        /// </summary>
        public async Task<List<UnNormalizedPaymentReportDto>> GetUnNormalizedPaymentWithDateAsync(string startDate, string endDate) =>
            await PaymentsPaidWithin(startDate, endDate).Where(payment => payment.NormalisedBy == null).Select(payment => new UnNormalizedPaymentReportDto
            {
                PaymentRefNumber = payment.PaymentRefNumber,
                MerchantCode = payment.MerchantCode,
                PayerUtin = payment.PayerUtin,
                PayerName = payment.PayerName,
                PaymentName = payment.PaymentName,
                Amount = payment.Amount,
                PaymentDate = payment.PaymentDate,
                RevenueCode = payment.RevenueCode,
                RevenueName = payment.RevenueName
            }).ToListAsync();

        /// <summary>
        /// PaymentDate range filter shared by the payment queries; a null bound leaves that side
        /// open, and the end is exclusive.
        /// </summary>
        private IQueryable<CollectionReport> PaymentsPaidWithin(string startDate, string endDate)
        {
            DateTime? from = startDate.ToDate(), to = endDate.ToEndOfDate();
            return _context.CollectionReports.Where(payment => (from == null || payment.PaymentDate >= from) && (to == null || payment.PaymentDate < to));
        }

        /// <summary>
        /// Normalised payments that no live periodic request splits.
        /// </summary>
        private IQueryable<CollectionReport> NormalisedPaymentsWithoutPeriod(string startDate, string endDate) =>
            PaymentsPaidWithin(startDate, endDate).Where(payment => payment.NormalisedBy != null
                && !_context.PeriodicNormalizationRequests.Any(periodic => periodic.PaymentRefNumber == payment.PaymentRefNumber && periodic.IsDeleted != true));

        /// <summary>
        /// Returns distinct payer UTIN and name pairs, so a payer with several payments appears
        /// once; an empty merchant or revenue code skips that filter.
        /// </summary>
        public Task<List<CollectionReportModelDto>> GetPaymentNormalizationWithoutPeriodAsync(string merchantCode, string revenueCode, string startDate, string endDate) =>
            NormalisedPaymentsWithoutPeriod(startDate, endDate)
                .Where(payment => (string.IsNullOrEmpty(merchantCode) || payment.MerchantCode == merchantCode) && (string.IsNullOrEmpty(revenueCode) || payment.RevenueCode == revenueCode))
                .Select(payment => new CollectionReportModelDto { PayerUtin = payment.PayerUtin, PayerName = payment.PayerName }).Distinct().ToListAsync();

        public Task<List<CollectionReportModelDto>> GetPaymentNormalizationWithoutPeriod(string startDate, string endDate) =>
            GetPaymentNormalizationWithoutPeriodAsync(null, null, startDate, endDate);

        /// <summary>
        /// Filters by payer UTIN: normalised payments of that payer not held by a live periodic
        /// request, ordered by reference.
        /// </summary>
        public Task<List<CollectionReport>> GetNormalizedpaymentByPayRefNoList(string payerUtin, string startDate, string endDate) =>
            NormalisedPaymentsWithoutPeriod(startDate, endDate).Where(payment => payment.PayerUtin == payerUtin).OrderBy(payment => payment.PaymentRefNumber).ToListAsync();

        /// <summary>
        /// Passes null dates so every payment date qualifies, and keeps only the reference and
        /// amount.
        /// </summary>
        public async Task<List<CollectionReportDto>> GetNormalizedpaymentByPayRefNoListAsync(string payerUtin) =>
            (await GetNormalizedpaymentByPayRefNoList(payerUtin, null, null)).Select(payment => new CollectionReportDto { PaymentRefNumber = payment.PaymentRefNumber, Amount = payment.Amount }).ToList();

        /// <summary>
        /// Filters rather than using FindAsync, so a missing reference gives an empty list instead
        /// of null.
        /// </summary>
        public Task<List<CollectionReport>> GetSelectedPaymentDetailsList(string paymentRef) =>
            _context.CollectionReports.Where(payment => payment.PaymentRefNumber == paymentRef).ToListAsync();

        public Task<List<CollectionReport>> GetSelectedPaymentDetailsListAsync(string payRef) => GetSelectedPaymentDetailsList(payRef);

        /// <summary>
        /// Every normalised payment, without the periodic check, narrowed by merchant when one is
        /// given.
        /// </summary>
        public Task<List<CollectionReport>> GetNormalizedPaymentAsync(GetNormalisationRequestQuery request, CancellationToken cancellation) =>
            _context.CollectionReports.Where(payment => payment.NormalisedBy != null && (string.IsNullOrEmpty(request.MerchantCode) || payment.MerchantCode == request.MerchantCode)).ToListAsync(cancellation);

        #endregion

        #region Periodic normalisation

        /// <summary>
        /// Splits payments into period amounts: one header row per payment and one detail row per
        /// period.
        /// </summary>
        public async Task<UpdateCollectionReportDto> ProcessPeriodicTransactionAsync(List<PaymentPeriodDto> paymentPeriods, ServiceUserInfo userInfo)
        {
            var payments = new List<(CollectionReport Payment, List<PaymentPeriodDto> Periods)>();
            // Periods are grouped by the payment they split; a null list gives no groups, so
            // nothing is written and the message reports 0 payments.
            foreach (var periods in (paymentPeriods ?? []).GroupBy(period => period.InitialPaymentRefNumber))
            {
                // Every group is checked before the transaction opens, so one bad group returns a
                // message and nothing is written.
                var payment = await _context.CollectionReports.FindAsync(periods.Key);
                if (payment == null) return new UpdateCollectionReportDto { Message = $"Payment {periods.Key} was not found" };
                // The periods must add up exactly to the group's first InitialPaymentAmount.
                // Example: 600 and 400 against 1000 pass, while 600 and 300 against 1000 return
                // the mismatch message.
                if (periods.Sum(period => period.Amount) != periods.First().InitialPaymentAmount)
                    return new UpdateCollectionReportDto { Message = $"The periods of payment {periods.Key} do not add up to {periods.First().InitialPaymentAmount}" };
                payments.Add((payment, periods.ToList()));
            }

            // The transaction ties every header and detail together; if an exception escapes
            // before CommitAsync, disposing it rolls them all back.
            await using var transaction = await _context.Database.BeginTransactionAsync();
            foreach (var (payment, periods) in payments)
            {
                // The header takes the initial amount from the request rather than the report's
                // Amount, and Splited is true only when more than one period was given.
                var request = new PeriodicNormalizationRequest
                {
                    PaymentRefNumber = payment.PaymentRefNumber,
                    MerchantCode = payment.MerchantCode,
                    PayerUtin = payment.PayerUtin,
                    PayerName = payment.PayerName,
                    PaymentAmount = periods[0].InitialPaymentAmount,
                    PaymentDate = payment.PaymentDate,
                    RevenueCode = payment.RevenueCode,
                    RevenueName = payment.RevenueName,
                    CreatedBy = userInfo.Username,
                    CreatedDate = DateTime.Now,
                    Splited = periods.Count > 1,
                    IsDeleted = false
                };
                _context.PeriodicNormalizationRequests.Add(request);
                // The header is saved first so that its PeriodicNormalisationId is set before the
                // detail rows below copy it; this save also writes the previous payment's details.
                await _context.SaveChangesAsync();
                _context.PeriodicNormalizationRequestDetails.AddRange(periods.Select(period => new PeriodicNormalizationRequestDetailsDto
                {
                    PeriodicNormalisationId = request.PeriodicNormalisationId,
                    PaymentRefNumber = payment.PaymentRefNumber,
                    PayerUtin = payment.PayerUtin,
                    Period = period.Period,
                    Amount = period.Amount,
                    CreatedBy = userInfo.Username
                }));
            }
            // Writes the detail rows of the last payment, which no later header save covers.
            await _context.SaveChangesAsync();
            await transaction.CommitAsync();
            // MessageId 1 marks success; the early returns leave it at its default.
            return new UpdateCollectionReportDto { MessageId = 1, Message = $"{payments.Count} payment(s) split into periods" };
        }

        /// <summary>
        /// Returns the live stored periods of a payment, or one period covering its whole amount
        /// when none exist.
        /// </summary>
        public async Task<List<PaymentPeriodDto>> ProcessPeriodicTransactionAsync(string payRef)
        {
            var payment = await _context.CollectionReports.FindAsync(payRef);
            // An unknown reference gives an empty list.
            if (payment == null) return [];
            // InitialPaymentAmount comes from the report's current Amount, with null as 0, not
            // from the saved header.
            var periods = await _context.PeriodicNormalizationRequestDetails.Where(period => period.PaymentRefNumber == payRef && !period.IsDeleted)
                .OrderBy(period => period.PeriodicNormalizationRequestDetailsId)
                .Select(period => new PaymentPeriodDto { InitialPaymentRefNumber = payRef, InitialPaymentAmount = payment.Amount ?? 0, Period = period.Period, Amount = period.Amount })
                .ToListAsync();
            // The fallback period is labelled with the payment's year and month in yyyy-MM form
            // and carries the full amount.
            return periods.Count > 0 ? periods :
                [new PaymentPeriodDto { InitialPaymentRefNumber = payRef, InitialPaymentAmount = payment.Amount ?? 0, Period = payment.PaymentDate.ToString("yyyy-MM"), Amount = payment.Amount ?? 0 }];
        }

        /// <summary>
        /// Periodic headers that are not soft-deleted, with a null IsDeleted counted as live, whose
        /// PaymentDate lies in the optional range with an exclusive end.
        /// </summary>
        private IQueryable<PeriodicNormalizationRequest> LivePeriodicRequests(string startDate, string endDate)
        {
            DateTime? from = startDate.ToDate(), to = endDate.ToEndOfDate();
            return _context.PeriodicNormalizationRequests.Where(periodic => periodic.IsDeleted != true && (from == null || periodic.PaymentDate >= from) && (to == null || periodic.PaymentDate < to));
        }

        public Task<List<PeriodicNormalizationRequestsDto>> GetPeriodicNormalizationRequestsList(string startDate, string endDate) =>
            LivePeriodicRequests(startDate, endDate).Select(periodic => new PeriodicNormalizationRequestsDto
            {
                PeriodicNormalisationId = periodic.PeriodicNormalisationId,
                PaymentRefNumber = periodic.PaymentRefNumber,
                PayerUtin = periodic.PayerUtin,
                PayerName = periodic.PayerName,
                PaymentAmount = periodic.PaymentAmount,
                PaymentDate = periodic.PaymentDate,
                Splited = periodic.Splited,
                CreatedBy = periodic.CreatedBy
            }).ToListAsync();

        public Task<List<PeriodicNormalizationRequestsDto>> GetPeriodicNormalizationRequestsListAsync(string startDate, string endDate) =>
            GetPeriodicNormalizationRequestsList(startDate, endDate);

        public Task<List<PeriodicNormalizationRequestDetailsDto>> GetPeriodicNormalizationRequestDetailsLists(string periodId)
        {
            // An unparsable id leaves the value at 0, and the query then looks for header id 0.
            long.TryParse(periodId, out var periodicNormalisationId);
            return _context.PeriodicNormalizationRequestDetails.Where(period => period.PeriodicNormalisationId == periodicNormalisationId && !period.IsDeleted)
                .OrderBy(period => period.PeriodicNormalizationRequestDetailsId).ToListAsync();
        }

        public Task<List<PeriodicNormalizationRequestDetailsDto>> GetPeriodicNormalizationRequestDetailsListAsync(string periodId) =>
            GetPeriodicNormalizationRequestDetailsLists(periodId);

        /// <summary>
        /// Distinct payer pairs that have a live periodic request in the range.
        /// </summary>
        public Task<List<CollectionReportModelDto>> GetPayerPeriodicNormalizationList(string startDate, string endDate) =>
            LivePeriodicRequests(startDate, endDate).Select(periodic => new CollectionReportModelDto { PayerUtin = periodic.PayerUtin, PayerName = periodic.PayerName }).Distinct().ToListAsync();

        public Task<List<CollectionReportModelDto>> GetPayerPeriodicNormalizationLists() => GetPayerPeriodicNormalizationList(null, null);

        /// <summary>
        /// Joins one payer's live headers to their non-deleted details, giving one row per period
        /// in detail-id order.
        /// </summary>
        public Task<List<PayerPeriodicNormalizedReportDto>> GetPayerPeriodicNormalizedReport(string startDate, string endDate, string payerUtin) =>
            (from periodic in LivePeriodicRequests(startDate, endDate)
             join period in _context.PeriodicNormalizationRequestDetails on periodic.PeriodicNormalisationId equals period.PeriodicNormalisationId
             where periodic.PayerUtin == payerUtin && !period.IsDeleted
             orderby period.PeriodicNormalizationRequestDetailsId
             select new PayerPeriodicNormalizedReportDto
             {
                 PeriodicNormalisationId = periodic.PeriodicNormalisationId,
                 PayerUtin = periodic.PayerUtin,
                 PayerName = periodic.PayerName,
                 PaymentRefNumber = periodic.PaymentRefNumber,
                 PaymentDate = periodic.PaymentDate,
                 Period = period.Period,
                 Amount = period.Amount
             }).ToListAsync();

        /// <summary>
        /// Soft-deletes a periodic header and its details, and returns how many rows changed.
        /// </summary>
        public int ProcessPeriodicDenormalization(long periodicNormId)
        {
            // ExecuteUpdate runs straight against the database without SaveChanges; entities this
            // context already tracks keep their old IsDeleted values.
            var changed = _context.PeriodicNormalizationRequests.Where(periodic => periodic.PeriodicNormalisationId == periodicNormId && periodic.IsDeleted != true)
                .ExecuteUpdate(setters => setters.SetProperty(periodic => periodic.IsDeleted, true));
            // A header that is missing or already deleted returns 0, and its details are left
            // alone.
            if (changed == 0) return 0;
            // Example: a live header with three live details returns 1 + 3 = 4.
            return changed + _context.PeriodicNormalizationRequestDetails.Where(period => period.PeriodicNormalisationId == periodicNormId && !period.IsDeleted)
                .ExecuteUpdate(setters => setters.SetProperty(period => period.IsDeleted, true));
        }

        public async Task<Response<DefaulterPeriodicNormalizationRequestDetailsDto>> GetPeriodicNormalizationRequestByIdAsync(long PeriodicNormalizationRequestDetailsId, CancellationToken cancellationToken)
        {
            // Finds the detail row by key, without checking IsDeleted.
            var period = await _context.PeriodicNormalizationRequestDetails.FindAsync([PeriodicNormalizationRequestDetailsId], cancellationToken);
            return period == null
                ? new Response<DefaulterPeriodicNormalizationRequestDetailsDto> { Message = $"Period {PeriodicNormalizationRequestDetailsId} was not found" }
                : new Response<DefaulterPeriodicNormalizationRequestDetailsDto>(new DefaulterPeriodicNormalizationRequestDetailsDto
                {
                    PeriodicNormalizationRequestDetailsId = period.PeriodicNormalizationRequestDetailsId,
                    PaymentRefNumber = period.PaymentRefNumber,
                    PayerUtin = period.PayerUtin,
                    Period = period.Period,
                    Amount = period.Amount
                });
        }

        #endregion

        #region Rebates

        /// <summary>
        /// Saves a rebate request together with its documents, which hang off the navigation, so
        /// one save inserts them all; a null document list stays null.
        /// </summary>
        public async Task<Response<string>> CreateDefaulterRebate(CreateRebateRequest request)
        {
            var rebate = new DefaulterRebateRequest
            {
                PeriodicNormalizationRequestDetailsId = request.PeriodicNormalizationRequestDetailsId,
                TaxAgentName = request.TaxAgentName,
                PayerUtin = request.PayerUtin,
                ActualAmount = request.ActualAmount,
                RebateType = request.RebateType,
                RebateValue = request.RebateValue,
                ProposedAmount = request.ProposedAmount,
                Reason = request.Reason,
                Documents = request.Documents?.Select(document => new RebateRequestDocument
                {
                    DocumentFile = document.DocumentFile,
                    DocumentName = document.DocumentName,
                    DocumentType = document.DocumentType
                }).ToList()
            };
            _context.DefaulterRebateRequests.Add(rebate);
            await _context.SaveChangesAsync();
            return new Response<string>(rebate.RebateId.ToString(), "Rebate request saved");
        }

        /// <summary>
        /// Shared unexecuted projection ordered by id; it leaves out ActualAmount, RebateType,
        /// RebateValue and the documents.
        /// </summary>
        private IQueryable<RebateResponseModel> Rebates() =>
            _context.DefaulterRebateRequests.OrderBy(rebate => rebate.RebateId).Select(rebate => new RebateResponseModel
            {
                RebateId = rebate.RebateId,
                PeriodicNormalizationRequestDetailsId = rebate.PeriodicNormalizationRequestDetailsId,
                TaxAgentName = rebate.TaxAgentName,
                PayerUtin = rebate.PayerUtin,
                ProposedAmount = rebate.ProposedAmount,
                Reason = rebate.Reason,
                IsApproved = rebate.IsApproved
            });

        public async Task<Response<List<RebateResponseModel>>> GetAllRebateRequest(RebateStatusEnum status)
        {
            // Each status maps to a value of the nullable IsApproved: true for approved, false for
            // disapproved, null for pending; any other enum value returns every rebate.
            var rebates = status switch
            {
                RebateStatusEnum.Aproved => Rebates().Where(rebate => rebate.IsApproved == true),
                RebateStatusEnum.Dissapproved => Rebates().Where(rebate => rebate.IsApproved == false),
                RebateStatusEnum.Pending => Rebates().Where(rebate => rebate.IsApproved == null),
                _ => Rebates()
            };
            return new Response<List<RebateResponseModel>>(await rebates.ToListAsync());
        }

        public Task<Response<List<RebateResponseModel>>> GetAllPendingRebateRequest() => GetAllRebateRequest(RebateStatusEnum.Pending);

        public async Task<Response<RebateResponseModel>> GetRebateRequestById(long id)
        {
            var rebate = await Rebates().FirstOrDefaultAsync(rebate => rebate.RebateId == id);
            return rebate == null ? new Response<RebateResponseModel> { Message = $"Rebate request {id} was not found" } : new Response<RebateResponseModel>(rebate);
        }

        /// <summary>
        /// Documents are read from their own table by RebateId and ordered by DocumentId; an
        /// unknown id gives an empty list.
        /// </summary>
        public async Task<Response<List<RebateRequestDocument>>> GetRebateRequestDocumentsByRebateId(long id) =>
            new(await _context.RebateRequestDocuments.Where(document => document.RebateId == id).OrderBy(document => document.DocumentId).ToListAsync());

        /// <summary>
        /// Records a decision without checking that the rebate is still pending, so a later call
        /// overwrites IsApproved.
        /// </summary>
        public async Task<Response<string>> ApproveDefaulterRebate(long id, bool isApproved)
        {
            var rebate = await _context.DefaulterRebateRequests.FindAsync(id);
            if (rebate == null) return new Response<string> { Message = $"Rebate request {id} was not found" };
            rebate.IsApproved = isApproved;
            // An approval stamps ApprovedOn and a disapproval stamps Dissapproved; the other
            // timestamp keeps whatever it held.
            if (isApproved) rebate.ApprovedOn = DateTime.Now;
            else rebate.Dissapproved = DateTime.Now;
            await _context.SaveChangesAsync();
            return new Response<string>(id.ToString(), isApproved ? "Rebate approved" : "Rebate disapproved");
        }

        /// <summary>
        /// True only when no rebate for this period detail is approved or pending, since rejected
        /// ones do not block a new request. Example: one rejected plus one pending gives false.
        /// </summary>
        public async Task<Response<bool>> VerifyDemandNoticeCanRebate(long id) =>
            new(!await _context.DefaulterRebateRequests.AnyAsync(rebate => rebate.PeriodicNormalizationRequestDetailsId == id && rebate.IsApproved != false));

        #endregion

        #region Not part of this program

        /// <summary>
        /// None of these members is async, so each throws NotSupportedException as soon as it is
        /// called, before any task is returned.
        /// </summary>
        public Task<Response<List<DefaulterSummaryReportDto>>> GetSummaryReportAsync(GetSummaryReportListQuery request, CancellationToken cancellationToken) =>
            throw new NotSupportedException("The defaulters' summary report needs interest and penalty rules, which this program does not hold.");

        public Task<Response<string>> ComputeDefaultersList() =>
            throw new NotSupportedException("Computing defaulters needs interest and penalty rules, which this program does not hold.");

        public Task<Response<string>> SendAssessmentToRepository(long? periodicNormalizationRequestDetailsId = null) =>
            throw new NotSupportedException("This program has no assessment repository to send assessments to.");

        public Task<string> GetAgentAddress(string payerId) =>
            throw new NotSupportedException("This program holds no agent addresses.");

        public Task<List<Datum>> GetTaxAgentListAsync() =>
            throw new NotSupportedException("This program holds no tax-agent list.");

        #endregion
    }
}
