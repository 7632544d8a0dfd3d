using System.Collections.Generic;
using System.IO;
using System.Linq;
using AsyncGrid.Data;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Syncfusion.EJ2.Blazor.Data;

namespace AsyncGrid.Controllers
{
    public class EmailController : Controller
    {
        private readonly IWebHostEnvironment environment;

        public EmailController(IWebHostEnvironment environment)
        {
            this.environment = environment;
        }

        /// <summary>
        /// Answers one page of emails with the count of all of them, as the grid's data manager asks.
        /// </summary>
        [HttpPost("api/email/getEmails")]
        public IActionResult GetEmails([FromBody] PageRequest request)
        {
            var path = Path.Combine(environment.ContentRootPath, "Data", "emails.json");
            var emails = JsonConvert.DeserializeObject<List<Email>>(System.IO.File.ReadAllText(path));
            return Json(new { result = emails.Skip(request.Skip).Take(request.Take), count = emails.Count });
        }
    }
}
