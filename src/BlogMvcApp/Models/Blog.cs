/*
 * A blog post row that BlogContext maps through its Bloglar set; by Entity Framework convention
 * CategoryId holds the foreign key of the Category that the navigation property refers to.
 */
using System;

namespace BlogMvcApp.Models
{
    public class Blog
    {
        public int Id { get; set; }
        public string Baslik { get; set; }
        public string BaslikEn { get; set; }
        public string Aciklama { get; set; }
        public string AciklamaEn { get; set; }
        public string Resim { get; set; }
        public string İcerik { get; set; }
        public string İcerikEn { get; set; }
        public DateTime EklenmeTarihi { get; set; }
        public bool OnayAlani { get; set; }
        public int CategoryId { get; set; }
        public Category Category { get; set; }
    }
}
