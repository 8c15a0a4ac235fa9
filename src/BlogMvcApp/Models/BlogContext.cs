using System.Data.Entity;
using System.IO;
using System.Web;

namespace BlogMvcApp.Models
{
    public class BlogContext : DbContext
    {
        static BlogContext()
        {
            // A static constructor registers the initializer only once per app domain, before any
            // context is built.
            Database.SetInitializer(new BlogInitializer());
        }

        public DbSet<Blog> Bloglar { get; set; }
        public DbSet<Category> Kategoriler { get; set; }
    }

    // The SQLite provider cannot create a database: App_Data/Blog.sql makes the tables that are missing.
    public class BlogInitializer : IDatabaseInitializer<BlogContext>
    {
        public void InitializeDatabase(BlogContext context)
        {
            // This runs whenever EF initializes the context, so the script must be safe to repeat.
            context.Database.ExecuteSqlCommand(File.ReadAllText(HttpRuntime.AppDomainAppPath + "App_Data/Blog.sql"));
        }
    }
}
