/*
 * Groups normalisation items under one merchant code.
 */
namespace PaymentNormalization.Application.Dtos
{
    public class CollectionNormaliseInput
    {
        public string MerchantCode { get; set; }
        /// <summary>
        /// Read live from the list, so it throws NullReferenceException while
        /// CollectionNormaliseItems is null.
        /// </summary>
        public int PaymentItemCount => CollectionNormaliseItems.Count;
        public List<CollectionNormaliseDto> CollectionNormaliseItems { get; set; }
    }
}
