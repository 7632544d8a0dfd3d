/*
 * Integration tests that start the app's host on a free local port, with src as content root. They
 * check the prerendered home page's grid and the email API against Data/emails.json, which the
 * tests read directly. RunningApp is an xUnit class fixture, so both tests share one host, and it
 * is disposed after them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using AsyncGrid;
using AsyncGrid.Data;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Newtonsoft.Json;
using Xunit;

public sealed class RunningApp : IDisposable
{
    /// <summary>
    /// Four levels up from the test output folder (bin, configuration and framework folders) is the
    /// repository root, whose src folder holds the app and its data.
    /// </summary>
    public static readonly string Source = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../src"));
    public readonly IHost Host;
    public readonly HttpClient Client;
    public readonly List<Email> Emails = JsonConvert.DeserializeObject<List<Email>>(File.ReadAllText(Path.Combine(Source, "Data/emails.json")));

    public RunningApp()
    {
        // Port 0 lets the operating system choose a free port, so the real address is read back
        // from the server's addresses feature after Start.
        Host = Program.CreateHostBuilder(new[] { "--urls=http://127.0.0.1:0", "--contentRoot=" + Source }).Build();
        Host.Start();
        var address = Host.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
        Client = new HttpClient { BaseAddress = new Uri(address) };
    }

    public void Dispose() => Host.Dispose();
}

public class AppTests : IClassFixture<RunningApp>
{
    private readonly RunningApp app;

    public AppTests(RunningApp app) => this.app = app;

    [Fact]
    public async Task PagePrerendersTheFirstPageOfTheGrid()
    {
        var html = await app.Client.GetStringAsync("/");
        var rows = html.Split("<tr>").Skip(1).ToArray();
        // Each header's text is whatever follows the last '>' before its closing tag, and the
        // piece after the final </th> is dropped. The expected list keeps the leading space of
        // Order Date and has AttachmentGroup twice.
        var headers = rows[0].Split("</th>").SkipLast(1).Select(th => th.Substring(th.LastIndexOf('>') + 1));
        Assert.Equal(new[] { "AttachmentGroup", "MessageId", "Author", "FromAddress", "ToAddress", "Subject", "BccAddress",
            " Order Date", "AttachmentGroup", "CcAddress", "ReplyToAddress" }, headers);
        // rows holds the header row plus one row per email, so 25 data rows means the page size is
        // 25.
        Assert.Equal(25, rows.Length - 1);
        for (var i = 0; i < 25; i++)
        {
            var email = app.Emails[i];
            Assert.Contains(email.MessageId.ToString(), rows[i + 1]);
            var firstCell = rows[i + 1].Substring(0, rows[i + 1].IndexOf("</td>"));
            var button = "<button class=\"e-btn e-primary\">View</button>";
            // The first cell holds the View button only for emails that have an AttachmentGroup,
            // and is empty otherwise.
            Assert.Equal(email.AttachmentGroup == null ? "" : button, firstCell.Substring(firstCell.IndexOf('>') + 1));
            Assert.Contains("text-align:right\">" + email.CreatedDate.ToShortDateString() + "</td>", rows[i + 1]);
        }
        Assert.DoesNotContain(app.Emails[25].MessageId.ToString(), html);
        Assert.Contains("<option selected>25</option>", html);
        // At 25 per page, two pages means the data file holds between 26 and 50 emails.
        Assert.Contains("Page 1 of 2 (" + app.Emails.Count + " items)", html);
    }

    [Fact]
    public async Task ApiAnswersOnePageWithTheTotalCount()
    {
        // The second page uses lowercase skip and take, which bind to PageRequest. At most 25
        // emails remain, so the answer holds every email from index 25 on.
        var response = await app.Client.PostAsJsonAsync("/api/email/getEmails", new { skip = 25, take = 25 });
        var body = await response.Content.ReadFromJsonAsync<JsonElement>();
        var result = body.GetProperty("result").EnumerateArray().ToList();
        Assert.Equal(app.Emails.Skip(25).Select(e => e.MessageId), result.Select(e => e.GetProperty("MessageId").GetGuid()));
        Assert.Equal(app.Emails[25].CreatedDate, result[0].GetProperty("CreatedDate").GetDateTime());
        Assert.Equal(app.Emails.Count, body.GetProperty("count").GetInt32());
    }
}
