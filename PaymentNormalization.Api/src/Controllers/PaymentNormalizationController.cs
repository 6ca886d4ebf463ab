/*
 * Serves the payment-normalization web API: read endpoints fetch payments, periodic normalization
 * batches, approval queues, users and lookups, and write endpoints submit normalizations, periodic
 * runs, approvals and user changes. Most reads call IEntityManager directly, while commands and
 * several queries go through the Mediator inherited from BaseApiController. Grid endpoints take
 * DevExtreme DataSourceLoadOptions bound from the query string, set the row key, and pass the data
 * to DataSourceLoader.Load, which applies the client's filtering, sorting, grouping and paging.
 * Actions that act for a user read that user's details as JSON from the "PN-UI" request header
 * before doing any work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Core.PaymentNormalization.Application.Common.Extensions;
using Core.PaymentNormalization.Application.Interfaces;
using Infrastructure.PaymentNormalization.Shared.DevExtreme.AspNet.Data.ResponseModel;
using Infrastructure.PaymentNormalization.Shared.Helpers;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using PaymentNormalization.Api.Extensions;
using DataSourceLoader = DevExtreme.AspNet.Data.DataSourceLoader;
using PaymentNormalization.Application.Dtos;
using PaymentNormalization.Application.Handlers.QueryHandlers;

namespace PaymentNormalization.Api.Controllers
{
    /// <summary>
    /// Versioned API controller whose base class is built from the service provider and supplies
    /// the Mediator used by the command and query actions.
    /// </summary>
    [ApiVersion("1.0")]
    public class PaymentNormalizationController : BaseApiController<PaymentNormalizationController>
    {
        /// <summary>
        /// Data gateway shared by every action that does not go through the Mediator.
        /// </summary>
        private readonly IEntityManager _entityManager;
        public PaymentNormalizationController(IServiceProvider serviceProvider, IEntityManager entityManager) : base(serviceProvider)
        {
            _entityManager = entityManager;
        }

        /// <summary>
        /// Returns the name/value revenue list for one user as plain JSON, with no grid processing,
        /// so the client gets the whole list.
        /// </summary>
        [HttpGet("get-User-revenue")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        [ProducesDefaultResponseType]
        public async Task<IActionResult> getuserrevenue(long userid)
        {

            // Called synchronously; the method awaits nothing and completes before it returns.
            List<PaymentNormalization.Application.Dtos.User.NameValue<string>> nameValue = _entityManager.GetUserRevenues(userid);
            return Ok(nameValue);
        }

        /// <summary>
        /// Grid endpoint for the normalized payments report, filtered by date range, payer type and
        /// approval status.
        /// </summary>
        [HttpGet("Get_Normalized_Report_Payments")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        [ProducesDefaultResponseType]
        public async Task<IActionResult> GetNormalizedPaymentsReport(DataSourceLoadOptions loadOptions, string startDate, string endDate, string payerTypeValue, string approvalStatusValue)
        {
            // All four filters are passed through as raw strings; nothing here parses or validates
            // them.
            var paymentLists = await _entityManager.GetNormalizedPaymentsReport(startDate, endDate, payerTypeValue, approvalStatusValue);
            if (paymentLists != null)
            {
                // Names the field the DevExtreme loader treats as each row's key, so rows here are
                // keyed by payer UTIN.
                loadOptions.PrimaryKey = new[] { "PayerUtin" };
            }
            // Load applies the client's skip/take, sort, filter and grouping from loadOptions to
            // the data and wraps the outcome in a load result that the grid reads.
            var result = DataSourceLoader.Load(paymentLists.AsQueryable(), loadOptions);
            return Ok(result);
        }

        /// <summary>
        /// Grid endpoint listing payer periodic normalizations; it takes no filters beyond what the
        /// grid sends in loadOptions.
        /// </summary>
        [HttpGet("Get_PayerPeriodic_Normalization_List")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        [ProducesDefaultResponseType]
        public async Task<IActionResult> GetPayerPeriodicNormalizationList(DataSourceLoadOptions loadOptions)
        {
            var paymentLists = await _entityManager.GetPayerPeriodicNormalizationLists();
            if (paymentLists != null)
            {
                loadOptions.PrimaryKey = new[] { "PayerUtin" };
            }
            var result = DataSourceLoader.Load(paymentLists.AsQueryable(), loadOptions);
            return Ok(result);
        }

        /// <summary>
        /// Triggers reversal of one periodic normalization by its id and returns whatever the
        /// entity manager reports, named here as changed rows, straight to the caller.
        /// </summary>
        [HttpGet("Process_Periodic_Denormalization")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        [ProducesDefaultResponseType]
        public async Task<IActionResult> processPeriodicDenormalizationTransaction(long periodicNormId)
        {

            var changedRows = _entityManager.ProcessPeriodicDenormalization(periodicNormId);
            return Ok(changedRows);
        }

        /// <summary>
        /// Grid endpoint for periodic normalization requests inside a date range given as strings.
        /// </summary>
        [HttpGet("Get_Periodic_Normalized_Payments")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        [ProducesDefaultResponseType]
        public async Task<IActionResult> GetPeriodicNormalizationRequestsList(DataSourceLoadOptions loadOptions, string startDate, string endDate)
        {
            var paymentLists = await _entityManager.GetPeriodicNormalizationRequestsList(startDate, endDate);
            if (paymentLists != null)
            {
                loadOptions.PrimaryKey = new[] { "PayerUtin" };
            }
            var result = DataSourceLoader.Load(paymentLists.AsQueryable(), loadOptions);
            return Ok(result);
        }

        /// <summary>
        /// Grid endpoint for one payer's periodic normalized report; the payer UTIN and both dates
        /// are forwarded unchanged.
        /// </summary>
        [HttpGet("Get_Payer_Periodic_Normalized_Report")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        [ProducesDefaultResponseType]
        public async Task<IActionResult> GetPayerPeriodicNormalizedReport(DataSourceLoadOptions loadOptions, string startDate, string endDate, string payerUtin)
        {
            var paymentLists = await _entityManager.GetPayerPeriodicNormalizedReport(startDate, endDate, payerUtin);
            if (paymentLists != null)
            {
                loadOptions.PrimaryKey = new[] { "PayerUtin" };
            }
            // The result goes to the loader directly, without AsQueryable, unlike the list
            // endpoints above.
            var result = DataSourceLoader.Load(paymentLists, loadOptions);
            return Ok(result);
        }
        /// <summary>
        /// Grid endpoint for the payment details behind one periodic normalization, selected by its
        /// period id string.
        /// </summary>
        [HttpGet("Get_Periodic_Normalized_Details_Payments")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        [ProducesDefaultResponseType]
        public async Task<IActionResult> GetPeriodicNormalizationRequestDetailsList(DataSourceLoadOptions loadOptions, string periodId)
        {
            var paymentLists = await _entityManager.GetPeriodicNormalizationRequestDetailsLists(periodId);
            if (paymentLists != null)
            {
                loadOptions.PrimaryKey = new[] { "PayerUtin" };
            }
            var result = DataSourceLoader.Load(paymentLists, loadOptions);
            return Ok(result);
        }

        /// <summary>
        /// Grid endpoint for payments not yet normalized within a date range.
        /// </summary>
        [HttpGet("Get_UnNormalized_Payments")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        [ProducesDefaultResponseType]
        public async Task<IActionResult> UnNormalizedpaymentLists(DataSourceLoadOptions loadOptions, string startDate, string endDate)
        {

            var paymentLists = await _entityManager.GetUnNormalizedPaymentWithDateAsync(startDate, endDate);
            if (paymentLists != null)
            {
                // Rows here are single payments, so the grid key is the payment reference number
                // rather than the payer UTIN.
                loadOptions.PrimaryKey = new[] { "PaymentRefNumber" };
            }
            var result = DataSourceLoader.Load(paymentLists, loadOptions);
            return Ok(result);
        }


        /// <summary>
        /// Payer-type lookup sent through the loader so a grid or dropdown can filter and page it.
        /// </summary>
        [HttpGet("Get-Payer-Types")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        [ProducesDefaultResponseType]
        public async Task<IActionResult> getpayertypes(DataSourceLoadOptions loadOptions)
        {
            List<PaymentNormalization.Application.Dtos.User.NameValue<int>> nameValue = _entityManager.GetPayerTypes();

            if (nameValue != null)
            {
                // NameValue rows are keyed by their Value, the integer payer-type code.
                loadOptions.PrimaryKey = new[] { "Value" };
            }
            var result = DataSourceLoader.Load(nameValue, loadOptions);
            return Ok(result);
        }

        /// <summary>
        /// Returns the settings object for the given username directly, with no validation of the
        /// name.
        /// </summary>
        [HttpGet("get-User-Service-Info-Object")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status500InternalServerError)]
        [ProducesDefaultResponseType]
        public async Task<IActionResult> getuserserviceinfoobject(string Username)
        {
            PaymentNormalization.Application.Dtos.User.UserSettings userSettings = _entityManager.GetUserSettings(Username);
            return Ok(userSettings);
        }

         /// <summary>
         /// Submits a payment normalization request on behalf of the user described in the PN-UI
         /// header.
         /// </summary>
         [HttpPost("payment")]
         [ProducesResponseType(StatusCodes.Status200OK)]
         [ProducesResponseType(StatusCodes.Status400BadRequest)]
         [ProducesResponseType(StatusCodes.Status500InternalServerError)]
         [ProducesDefaultResponseType]
        public async Task<IActionResult> PostPaymentNormalisationAsync([FromBody] Application.Dtos.NormPaymentRequestDto request, CancellationToken cancellationToken)
        {
            // Reading a missing header gives an empty StringValues, whose ToString is an empty
            // string, so an absent or blank header ends in 400 before any deserialization.
            var serviceUserDto = HttpContext.Request.Headers["PN-UI"];
            if (string.IsNullOrEmpty(serviceUserDto.ToString()))
            {
                return BadRequest("Invalid payer parameters");
            }

            // The header value must be a JSON object matching ServiceUserInfo; StringValues
            // converts implicitly to the string Newtonsoft parses.
            var serviceUser = JsonConvert.DeserializeObject<Application.Dtos.ServiceUserInfo>(serviceUserDto);
            // The command carries both the request body and the header user, so the handler sees
            // who asked for the normalization.
            var response = await Mediator.Send(new Application.Command.UpdatePaymentNormalisationCommand { NormPaymentRequest = request, UserInfo = serviceUser });
            // Succeeded chooses the status code only; the full response body is returned in both
            // the 200 and the 400 case.
            if (response.Succeeded)
            {
                return Ok(response);
            }
            else
            {
                return BadRequest(response);
            }
        }


        /// <summary>
        /// Creates a user from the posted command.
        /// </summary>
        [HttpPost("user/create")]
        public async Task<IActionResult> postnewuserasync([FromBody] Application.Command.UpdateUserCommand request, CancellationToken cancellationtoken)
        {


            // A fresh command is built from exactly seven posted fields; any other properties on
            // the incoming command reach the handler at their defaults.
            var updateUser = new Application.Command.UpdateUserCommand
            {

                CreatedBy = request.CreatedBy,
                Email = request.Email,
                RevenueCode = request.RevenueCode,
                FirstName = request.FirstName,
                LastName = request.LastName,
                RoleId = request.RoleId,
                IsNewUser = request.IsNewUser,
            };
            var response = await Mediator.Send(updateUser);
            // Success maps to 200 and failure to 400, each carrying the handler's response.
            return response.Succeeded ? Ok(response) : BadRequest(response);
        }


        /// <summary>
        /// Records a normalization by sending the posted command to the Mediator unchanged.
        /// </summary>
        [HttpPost("normalization-record")]
        public async Task<IActionResult> PostNormalizationRecord([FromBody] Application.Command.NormalizationRecordCommand request, CancellationToken cancellationtoken)
        {
            // Model-binding and validation errors come back as a 400 holding the ModelState error
            // details, and the command is never sent.
            if (!ModelState.IsValid) { return BadRequest(ModelState); }

            var response = await Mediator.Send(request);
            // The response is returned with 200 whatever it contains; this action does not check
            // Succeeded.
            return Ok(response);
        }
        /// <summary>
        /// Asks for a password reset for one user.
        /// </summary>
        [HttpPost("user/resetPassword")]
        public async Task<IActionResult> PostResetPasswordAsync(Application.Command.UpdatePostResetCommand request, CancellationToken cancellation)
        {
            // Only userId is copied into the command sent, so any other bound values are dropped.
            PaymentNormalization.Application.Command.UpdatePostResetCommand updatePost = new Application.Command.UpdatePostResetCommand
            {
                userId = request.userId
            };
            var response = await Mediator.Send(updatePost);
            return response.Succeeded ? Ok(response) : BadRequest(response);

        }


        /// <summary>
        /// Activates a user; as with reset, only userId reaches the handler.
        /// </summary>
        [HttpPost("user/activatedUser")]
        public async Task<IActionResult> PostToActivateUserAsync(Application.Command.UpdateActivateUserCommand request, CancellationToken cancellation)
        {
            PaymentNormalization.Application.Command.UpdateActivateUserCommand activateUser = new Application.Command.UpdateActivateUserCommand
            {
                userId = request.userId
            };
            var response = await Mediator.Send(activateUser);
            return response.Succeeded ? Ok(response) : BadRequest(response);

        }

        /// <summary>
        /// Sends a command with only the user id carried over from the posted one.
        /// </summary>
        [HttpPost("user/userAssignedRevenues")]
        public async Task<IActionResult> PostToUserAssignedRevenueAsync(Application.Command.UpdateUserAssignedRevenuesCommand request, CancellationToken cancellation)
        {
            PaymentNormalization.Application.Command.UpdateUserAssignedRevenuesCommand revenuesCommand = new Application.Command.UpdateUserAssignedRevenuesCommand
            {
                userId = request.userId
            };
            var response = await Mediator.Send(revenuesCommand);
            return Ok(revenuesCommand);
        }


        /// <summary>
        /// Home data query; merchantCode is the only value copied from the query string into the
        /// query sent.
        /// </summary>
        [HttpGet("home")]
        public async Task<IActionResult> GetHomeAsync([FromQuery] Application.Queries.GetHomeQuery request, CancellationToken cancellation)
        {
            PaymentNormalization.Application.Queries.GetHomeQuery home = new Application.Queries.GetHomeQuery
            {
                merchantCode = request.merchantCode
            };

            var response = await Mediator.Send(home);
            return Ok(response);

        }

        /// <summary>
        /// Builds a normalization-request query from every bound query-string field, including
        /// approval details, and returns the handler's response as is.
        /// </summary>
        [HttpGet("payment/approveDA")]
        public async Task<IActionResult> GetNormalisationRequestForApprovalForDAPayersAsync([FromQuery] Application.Queries.GetNormalisationRequestQuery request, CancellationToken cancellation)
        {
            PaymentNormalization.Application.Queries.GetNormalisationRequestQuery normalisationRequestQuery = new Application.Queries.GetNormalisationRequestQuery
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
                ApprovedComments = request.ApprovedComments,
                ApprovedDate = request.ApprovedDate,
                TransactionId = request.TransactionId

            };
            var response = await Mediator.Send(normalisationRequestQuery);
            return Ok(response);
        }

        /// <summary>
        /// Platform user query copied field by field from the query string, so any of these
        /// properties can reach the handler as criteria.
        /// </summary>
        [HttpGet("user/platformUsers")]
        public async Task<IActionResult> GetAllPlatFormUsersAsync([FromQuery] Application.Queries.GetPlatformUserQuery request, CancellationToken cancellation)
        {
            PaymentNormalization.Application.Queries.GetPlatformUserQuery platformUserQuery = new Application.Queries.GetPlatformUserQuery
            {
                AccessFailedCount = request.AccessFailedCount,
                ActivationTypeId = request.ActivationTypeId,
                IsActivationRequired = request.IsActivationRequired,
                IsActive = request.IsActive,
                CreatedBy = request.CreatedBy,
                CreatedDate = request.CreatedDate,
                MerchantCode = request.MerchantCode,
                Email = request.Email,
                FirstName = request.FirstName,
                IsSetPassword = request.IsSetPassword,
                LastLoginDate = request.LastLoginDate,
                LastName = request.LastName,
                LockoutDate = request.LockoutDate,
                LockoutEnabled = request.LockoutEnabled,
                MerchantName = request.MerchantName,
                RoleId = request.RoleId,
                RoleName = request.RoleName,
                UserId = request.UserId,
                Username = request.Username
            };
            var response = await Mediator.Send(platformUserQuery);
            return Ok(response);
        }

        /// <summary>
        /// Grid endpoint for normalized payments over a date range, defaulting missing dates to
        /// today.
        /// </summary>
        [HttpGet("getNormalizedpayment")]
        public async Task<IActionResult> NormalizedpaymentListAsync(DataSourceLoadOptions loadOptions, string startDate, string endDate)
        {
            // A null, empty or whitespace date becomes today's date in the server culture's short
            // format; with both omitted the range is a single day, e.g. "3/15/2024" to "3/15/2024"
            // under en-US.
            string permittedStartDate = string.IsNullOrWhiteSpace(startDate) ? DateTime.Now.ToShortDateString() : startDate;
            string permittedEndDate = string.IsNullOrWhiteSpace(endDate) ? DateTime.Now.ToShortDateString() : endDate;
            var paymentLists = await _entityManager.GetPaymentNormalizationWithoutPeriod(permittedStartDate, permittedEndDate);
            // The key is set unconditionally here, unlike the endpoints that check for null first.
            loadOptions.PrimaryKey = new[] { "PayerUtin" };
            var result = DataSourceLoader.Load(paymentLists, loadOptions);
            return Ok(result);
        }

        /// <summary>
        /// Payment-level grid for one payer; the UTIN is required but the dates are forwarded
        /// without checks.
        /// </summary>
        [HttpGet("getNormalizedpaymentByPayRefNo")]
        public async Task<IActionResult> getNormalizedpaymentByPayRefNoList(DataSourceLoadOptions loadOptions, string payaUtin, string startDate, string endDate)
        {
            // A null, empty or whitespace UTIN stops with 400 before any data access.
            if (string.IsNullOrWhiteSpace(payaUtin))
            {
                return BadRequest("Payer Utin can not be empty");
            }
            var paymentLists = await _entityManager.GetNormalizedpaymentByPayRefNoList(payaUtin, startDate, endDate);
            loadOptions.PrimaryKey = new[] { "PaymentRefNumber" };

            var result = DataSourceLoader.Load(paymentLists, loadOptions);
            return Ok(result);
        }

        /// <summary>
        /// Details of the payment matching one payment reference, shaped for a grid.
        /// </summary>
        [HttpGet("getSelectedPaymentDetails")]
        public async Task<IActionResult> getSelectedPaymentDetailsList(DataSourceLoadOptions loadOptions, string payRef)
        {
            // Blank references are rejected with 400 before the entity manager is called.
            if (string.IsNullOrWhiteSpace(payRef))
            {
                return BadRequest("Payment reference number can not be empty");
            }

            var paymentLists = await _entityManager.GetSelectedPaymentDetailsList(payRef);
            loadOptions.PrimaryKey = new[] { "PaymentRefNumber" };

            var result = DataSourceLoader.Load(paymentLists, loadOptions);
            return Ok(result);
        }


        /// <summary>
        /// Processes a batch of payment periods for the user in the PN-UI header and returns the
        /// entity manager's result.
        /// </summary>
        [HttpPost("processPeriodicTransactions")]
        public async Task<IActionResult> ProcessPeriodicTransactionAsync([FromBody] List<PaymentPeriodDto> paymentPeriods)
        {
            var serviceUserDto = HttpContext.Request.Headers["PN-UI"];
            if (string.IsNullOrEmpty(serviceUserDto.ToString()))
            {
                return BadRequest("Invalid payer parameters");
            }

            var serviceUser = JsonConvert.DeserializeObject<Application.Dtos.ServiceUserInfo>(serviceUserDto);

            // JsonConvert returns null when the header holds the JSON literal null, so that case
            // ends in 400 as well.
            if (serviceUser == null)
            {
                return BadRequest("Invalid payer parameters");
            }

            // The whole list goes in one call along with the header user.
            var response = await _entityManager.ProcessPeriodicTransactionAsync(paymentPeriods, serviceUser);
            return Ok(response);
        }


        /// <summary>
        /// Grid of normalization requests awaiting approval, loaded through a Mediator query.
        /// </summary>
        [HttpGet("payment/approve")]
        [ProducesResponseType(typeof(List<Application.Dtos.NormalisationRequestDto>), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetNormalisationRequestForApproval(DataSourceLoadOptions loadOptions)
        {

            // The query has no parameters; filtering and paging come only from loadOptions applied
            // to response.Data.
            var response = await Mediator.Send(new Application.Handlers.QueryHandlers.GetPendingNormalizationRequestQuery());
            loadOptions.PrimaryKey = new[] { "NormalisationRequestId" };

            // Only the Data part of the handler's response is shaped for the grid; its other
            // fields are not returned.
            var result = DataSourceLoader.Load(response.Data, loadOptions);
            return Ok(result);
        }


        /// <summary>
        /// Same shape as the pending list above, using the DA payer query instead.
        /// </summary>
        [HttpGet("payment/getApproveDA")]
        [ProducesResponseType(typeof(List<Application.Dtos.NormalisationRequestDto>), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetNormalisationRequestForApprovalForDAPayers(DataSourceLoadOptions loadOptions)
        {
            // The key can be set before the query because loadOptions is read only later by Load.
            loadOptions.PrimaryKey = new[] { "NormalisationRequestId" };
            var response = await Mediator.Send(new Application.Handlers.QueryHandlers.GetNormalisationRequestDAQuery());
            var result = DataSourceLoader.Load(response.Data, loadOptions);
            return Ok(result);
        }

        /// <summary>
        /// Approval grid for agent payers; same flow as the DA variant with a different query type.
        /// </summary>
        [HttpGet("payment/approveAG")]
        [ProducesResponseType(typeof(List<Application.Dtos.NormalisationRequestDto>), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetNormalisationRequestForApprovalForAgentPayers(DataSourceLoadOptions loadOptions)
        {
            loadOptions.PrimaryKey = new[] { "NormalisationRequestId" };
            var response = await Mediator.Send(new Application.Handlers.QueryHandlers.GetNormalisationRequestAGQuery());
            var result = DataSourceLoader.Load(response.Data, loadOptions);
            return Ok(result);
        }

        /// <summary>
        /// Approves or rejects the posted request ids, taking the acting user from PN-UI and the
        /// decision from the "as" header.
        /// </summary>
        [HttpPost("payment/approve")]
        public async Task<IActionResult> PostNormalisationRequestForApproval([FromBody] List<long> requestIds)
        {
            var serviceUserDto = HttpContext.Request.Headers["PN-UI"];
            if (string.IsNullOrEmpty(serviceUserDto.ToString()))
            {
                return BadRequest("Invalid payer parameters");
            }

            var serviceUser = JsonConvert.DeserializeObject<Application.Dtos.ServiceUserInfo>(serviceUserDto);

            // The decision travels in a separate header instead of the body, which holds only the
            // id list.
            var isApprovedDto = HttpContext.Request.Headers["as"];
            if (string.IsNullOrEmpty(isApprovedDto.ToString()))
            {
                return BadRequest("Invalid approval status parameters");
            }

            // bool.TryParse ignores case and surrounding whitespace, so "True" or " false " parse,
            // while "1" or "yes" fail and return 400.
            var isParseSuccess = bool.TryParse(isApprovedDto, out bool isApproved);
            if (!isParseSuccess)
            {
                return BadRequest("unknown payment parameters");
            }

            // One call applies the same decision and user to every id in the list.
            var response = await _entityManager.PostNormalisationRequestForApproval(requestIds, isApproved, serviceUser);
            return Ok(response);
        }
    }
}
