/*
 * One carousel slide: an image reference, a heading and descriptive text.
 */
namespace PriroTix.UI.Models
{
    public class CarouselItem
    {
        public string Image { get; set; }
        public string Heading { get; set; }
        public string Description { get; set; }
    }
}
