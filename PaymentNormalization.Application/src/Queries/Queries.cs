using Core.PaymentNormalization.Application.Wrappers;
using PaymentNormalization.Application.Dtos;
using PaymentNormalization.Domain.Entities.Shared;

namespace PaymentNormalization.Application.Queries
{
    public class GetHomeQuery : IRequestWrapper<SummaryReportDto>
    {
        /// <summary>
        /// Blank for all merchants.
        /// </summary>
        public string merchantCode { get; set; }
    }

    /// <summary>
    /// Filters on MerchantCode (blank for all merchants); the other fields are carried as sent.
    /// </summary>
    public class GetNormalisationRequestQuery : NormalisationRequestDto, IRequestWrapper<List<NormalisationRequestDto>>
    {
    }

    /// <summary>
    /// Filters on MerchantCode (blank for all merchants); the other fields are carried as sent.
    /// </summary>
    public class GetPlatformUserQuery : PlatformUser, IRequestWrapper<IQueryable>
    {
        public string MerchantName { get; set; }
        public string RoleName { get; set; }
    }

    public class GetSummaryReportListQuery
    {
    }
}
