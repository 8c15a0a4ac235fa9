/*
 * A category row, stored through BlogContext's Kategoriler set.
 */
namespace BlogMvcApp.Models
{
    public class Category
    {
        public int Id { get; set; }
        public string KategoriAdi { get; set; }
    }
}
