/*
 * Response shape carrying a count plus one item of caller-chosen type.
 */
namespace JalviNo.CalteNo.WebApi
{
    public class GetItemsResponseDTO<TItemDTO> : BaseResponseDTO
    {
        /// <summary>
        /// Set independently; nothing here ties it to item.
        /// </summary>
        public int itemCount { get; set; }
        public TItemDTO item { get; set; }
    }

}
