/*
 * MVC controller for blog posts, backed by a single BlogContext. List/ListTr, Index/Tr and
 * Details/DetailsTr are pairs that run the same query and differ only in the view they render.
 * Create, Edit and Delete require a signed-in user. Create and Edit share two rules. First, each
 * of title, description and content must be filled in at least one of its two language fields.
 * Second, an uploaded image is saved under ~/Content/Upload with a random name, and that name is
 * stored in Resim. The context lives as long as the controller and is released in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using BlogMvcApp.Models;
using System.Data.Entity;

namespace BlogMvcApp.Controllers
{
    public class BlogController : Controller
    {
        /// <summary>
        /// Every action reads and writes through this one context, so entities found in an action
        /// stay tracked until SaveChanges in that same action.
        /// </summary>
        private BlogContext db = new BlogContext();

       
        public ActionResult List(int? id)
        {
            // Drops posts whose Baslik is the empty string, eager-loads Category and sorts newest
            // first. AsQueryable keeps the result an IQueryable, so the optional category filter
            // below joins the same database query before ToList runs it.
            var bloglar = db.Bloglar.Where(i => i.Baslik != "").Include(b => b.Category).OrderByDescending(i => i.EklenmeTarihi).AsQueryable();

           
            if (id != null)
            {
                // Here id is a category id, not a post id: /Blog/List/3 shows only posts with
                // CategoryId 3.
                bloglar = bloglar.Where(i => i.CategoryId == id);
            }

            // The view gets the selected category id, or -1 when no category was given.
            if (id != null)
                ViewBag.KatId = id;
            else
                ViewBag.KatId = -1;

            return View(bloglar.ToList());
        }

       
        /// <summary>
        /// Same query and category filter as List; only the rendered view differs.
        /// </summary>
        public ActionResult ListTr(int? id)
        {
            var bloglar = db.Bloglar.Where(i => i.Baslik != "").Include(b => b.Category).OrderByDescending(i => i.EklenmeTarihi).AsQueryable();

            
            if (id != null)
            {
                bloglar = bloglar.Where(i => i.CategoryId == id);
            }

            if (id != null)
                ViewBag.KatId = id;
            else
                ViewBag.KatId = -1;

            return View(bloglar.ToList());
        }

        public ActionResult Index()
        {
           
            // Unlike List, there is no Baslik filter here, so posts with an empty Baslik are
            // listed too.
            var bloglar = db.Bloglar.Include(b => b.Category).OrderByDescending(i => i.EklenmeTarihi);
            return View(bloglar.ToList());
        }

       
        public ActionResult Tr()
        {
        
            // Same query as Index, rendered by the Tr view.
            var bloglar = db.Bloglar.Include(b => b.Category).OrderByDescending(i => i.EklenmeTarihi);
            return View(bloglar.ToList());
        }

        
        public ActionResult Details(int? id)
        {
            if (id == null)
            {
                return Redirect("~/Error/NotFound");
            }
            // Find looks the post up by primary key, so a missing id and an unknown id both end at
            // the not-found redirect.
            Blog blog = db.Bloglar.Find(id);
            if (blog == null)
            {
                return Redirect("~/Error/NotFound");
            }

           
            // Passes the categories whose Id equals the post's CategoryId to the view as a list.
            ViewBag.BlogKategorisi = db.Kategoriler.Where(i => i.Id == blog.CategoryId).ToList();

            return View(blog);
        }

        
        public ActionResult DetailsTr(int? id)
        {
            if (id == null)
            {
                return Redirect("~/Error/NotFound");
            }
            // Same lookup and redirects as Details.
            Blog blog = db.Bloglar.Find(id);
            if (blog == null)
            {
                return Redirect("~/Error/NotFound");
            }
         
            ViewBag.BlogKategorisi = db.Kategoriler.Where(i => i.Id == blog.CategoryId).ToList();

            return View(blog);
        }

        [Authorize]
        public ActionResult Create()
        {
            // Dropdown source for the form: option values come from Id and option text from
            // KategoriAdi.
            ViewBag.CategoryId = new SelectList(db.Kategoriler, "Id", "KategoriAdi");
            return View();
        }

        
        /// <summary>
        /// Bind limits which posted fields reach blog, so Id and EklenmeTarihi are not bound and
        /// EklenmeTarihi is set below. ValidateInput(false) turns off request validation, so posted
        /// fields may contain HTML markup.
        /// </summary>
        [Authorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        [ValidateInput(false)]
        public ActionResult Create([Bind(Include = "Baslik,BaslikEn,Aciklama,AciklamaEn,Resim,İcerik,İcerikEn,CategoryId")] Blog blog, HttpPostedFileBase BlogResim)
        {
            var check = true;
            // check fails when both language versions of any pair are null. For example, Baslik
            // "X" with BaslikEn null passes, but Aciklama and AciklamaEn both null fails.
            if ((blog.AciklamaEn == null && blog.Aciklama == null) || (blog.BaslikEn == null && blog.Baslik == null) || (blog.İcerikEn == null && blog.İcerik == null))
            {
                check = false;
            }
            if (ModelState.IsValid && check)
            {
                // Create requires an image. A missing or zero-length file returns the form with
                // "message" and saves nothing.
                if (BlogResim != null && BlogResim.ContentLength > 0)
                {
                    var ext = Path.GetExtension(BlogResim.FileName);
                    // The extension is compared case-sensitively, so ".JPG" is rejected.
                    if (ext == ".jpg" || ext == ".jpeg" || ext == ".gif")
                    {
                        string uploadFolderPath = Server.MapPath("~/Content/Upload");
                        string randomFileName = Path.GetRandomFileName();
                        // Every saved file gets a .jpg extension, including .gif uploads.
                        string finalFileNameWithExt = Path.ChangeExtension(randomFileName, ".jpg");
                        string finalName = Path.Combine(uploadFolderPath, finalFileNameWithExt);
                        BlogResim.SaveAs(finalName);

                        blog.Resim = finalFileNameWithExt;
                        blog.EklenmeTarihi = DateTime.Now;
                        db.Bloglar.Add(blog);
                        db.SaveChanges();
                        return RedirectToAction("Index");
                    }
                    else
                    {
                        // After a rejected extension, control falls through, so "message3" is also
                        // set and the form is shown again.
                        ViewData["message2"] = "Dosya formatı .jpg .jpeg veya .gif olabilir.";
                    }
                }
                else
                {
                    ViewData["message"] = "Dosya seçiniz.";
                    ViewBag.CategoryId = new SelectList(db.Kategoriler, "Id", "KategoriAdi", blog.CategoryId);
                    return View(blog);
                }
            }
            ViewData["message3"] = "Form modeli geçersiz";

            // The dropdown is rebuilt with the posted CategoryId preselected, because ViewBag does
            // not carry over from the GET request.
            ViewBag.CategoryId = new SelectList(db.Kategoriler, "Id", "KategoriAdi", blog.CategoryId);
            return View(blog);
        }

        [Authorize]
        public ActionResult Edit(int? id)
        {
            if (id == null)
            {
                return Redirect("~/Error/NotFound");
            }
            Blog blog = db.Bloglar.Find(id);
            if (blog == null)
            {
                // A null id redirects to the error page, while an unknown id returns a 404 result.
                return HttpNotFound();
            }
            ViewBag.CategoryId = new SelectList(db.Kategoriler, "Id", "KategoriAdi", blog.CategoryId);

            return View(blog);
        }

       
        /// <summary>
        /// Binds Id and OnayAlani as well. Posted values are copied onto the tracked entity found
        /// by Id, so unbound fields such as EklenmeTarihi keep their stored values.
        /// </summary>
        [Authorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        [ValidateInput(false)]
        public ActionResult Edit([Bind(Include = "Id,Baslik,BaslikEn,Aciklama,AciklamaEn,Resim,İcerik,İcerikEn,OnayAlani,CategoryId")] Blog blog, HttpPostedFileBase BlogResim)
        {
            var check = true;
            if ((blog.AciklamaEn == null && blog.Aciklama == null) || (blog.BaslikEn == null && blog.Baslik == null) || (blog.İcerikEn == null && blog.İcerik == null))
            {
                check = false;
            }

            if (ModelState.IsValid && check)
            {
                var editedBlog = db.Bloglar.Find(blog.Id);
                if (editedBlog != null)
                {
                    // When a file is posted, the text fields are saved whether or not the
                    // extension is accepted. Resim changes only for an accepted extension, and the
                    // redirect goes to Index.
                    if (BlogResim != null && BlogResim.ContentLength > 0)
                    {
                        var ext = Path.GetExtension(BlogResim.FileName);
                        if (ext == ".jpg" || ext == ".jpeg" || ext == ".gif")
                        {
                            string uploadFolderPath = Server.MapPath("~/Content/Upload");
                            string randomFileName = Path.GetRandomFileName();
                            string finalFileNameWithExt = Path.ChangeExtension(randomFileName, ".jpg");
                            string finalName = Path.Combine(uploadFolderPath, finalFileNameWithExt);
                            BlogResim.SaveAs(finalName);

                            editedBlog.Resim = finalFileNameWithExt;
                        }
                        else
                        {
                            ViewData["message1"] = "Dosya formatı .jpg .jpeg veya .gif olabilir.";
                        }
                        editedBlog.Baslik = blog.Baslik;
                        editedBlog.BaslikEn = blog.BaslikEn;
                        editedBlog.Aciklama = blog.Aciklama;
                        editedBlog.AciklamaEn = blog.AciklamaEn;
                        editedBlog.İcerik = blog.İcerik;
                        editedBlog.İcerikEn = blog.İcerikEn;
                        editedBlog.OnayAlani = blog.OnayAlani;
                        editedBlog.CategoryId = blog.CategoryId;
                        db.SaveChanges();
                        // TempData carries the edited entity to the next request, across the
                        // redirect.
                        TempData["Blog"] = editedBlog;
                        return RedirectToAction("Index");
                    }
                    else
                    {
                        // With no file, Resim keeps its stored value and the redirect goes to this
                        // post's Details page.
                        editedBlog.Baslik = blog.Baslik;
                        editedBlog.BaslikEn = blog.BaslikEn;
                        editedBlog.Aciklama = blog.Aciklama;
                        editedBlog.AciklamaEn = blog.AciklamaEn;
                        editedBlog.İcerik = blog.İcerik;
                        editedBlog.İcerikEn = blog.İcerikEn;
                        editedBlog.OnayAlani = blog.OnayAlani;
                        editedBlog.CategoryId = blog.CategoryId;
                        db.SaveChanges();
                        TempData["Blog"] = editedBlog;
                        return RedirectToAction("Details", "Blog",new { id= blog.Id});
                    }

                }
                // Reached when no post has the posted Id. Details then finds nothing and redirects
                // to the not-found page.
                ViewData["message3"] = "İlgili blog id'si database'de bulunamadı.";
                return RedirectToAction("Details", "Blog", new { id = blog.Id });
            }
            ViewData["message4"] = "Form modeli geçersiz";
            // An invalid form is shown again with the posted values and the dropdown rebuilt.
            ViewBag.CategoryId = new SelectList(db.Kategoriler, "Id", "KategoriAdi", blog.CategoryId);
            return View(blog);
        }

        [Authorize]
        public ActionResult Delete(int? id)
        {
            if (id == null)
            {
                return Redirect("~/Error/NotFound");
            }
            Blog blog = db.Bloglar.Find(id);
            if (blog == null)
            {
                return HttpNotFound();
            }
            return View(blog);
        }

       
        /// <summary>
        /// ActionName("Delete") makes this POST action answer the same URL as the GET Delete
        /// confirmation page.
        /// </summary>
        [Authorize]
        [HttpPost, ActionName("Delete")]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteConfirmed(int id)
        {
            // The post is looked up again by id, removed, and the removal saved before redirecting
            // to Index.
            Blog blog = db.Bloglar.Find(id);
            db.Bloglar.Remove(blog);
            db.SaveChanges();
            return RedirectToAction("Index");
        }

        protected override void Dispose(bool disposing)
        {
            // disposing is true when the controller is disposed through Dispose(), which is when
            // the shared context is released.
            if (disposing)
            {
                db.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
