/*
 * Carries one search entry's id, link, title, description and tag; ToString serializes all five
 * public properties into a JSON object.
 */
using Newtonsoft.Json;

namespace FAQBuilder
{
    class SearchContainer
    {
        public int Id { get; set; }
        public string Href { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Tag { get; set; }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
