/*
 * Sends one posted message to each address in a comma-separated list and answers with a
 * camel-cased JSON status. Each recipient gets the message, and the sender gets a copy naming that
 * recipient. Malformed addresses are collected and reported as a warning. Any other failure stops
 * the request with an error response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using CourseRegistration.Helpers;
using Microsoft.Web.Services3;
using System.Net.Mail;
using CourseRegistration.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace CourseRegistration.Services
{
    public class SendEmail : System.Web.UI.Page
    {
        protected override void OnInit(EventArgs e)
        {
            // make sure user is logged in
            if (Session["login"] == null)
            {
                // Anonymous callers get an error JSON, and Response.End stops the request, so
                // OnLoad never runs for them.
                var response = new JsonResponse();
                response.Status = "error";
                response.Message = "You must be logged in to use this service.";

                var settings = new JsonSerializerSettings {
                    ContractResolver = new CamelCasePropertyNamesContractResolver()
                };
                Response.Write(JsonConvert.SerializeObject(response, Formatting.Indented, settings));

                Response.End();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            var response = new JsonResponse();
            var settings = new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            };

            var toAddresses = Request.Form["toAddresses"];
            var fromAddress = Request.Form["fromAddress"];
            var subject = Request.Form["subject"];
            var body = Request.Form["body"];

            var invalidAddresses = new List<string>();
            // The list is split on commas only. A list of three entries with one malformed sends
            // to the other two and warns about the malformed one.
            var addresses = toAddresses.Split(',');
            foreach (var toAddress in addresses)
            {
                try
                {
                    // send email to each address
                    EmailHelper.SendEmail(toAddress, fromAddress, subject, body);

                    // send email back to sending address to show who email was sent to
                    var confirmBody = string.Format("The following message was sent to {0}:<br /><br />{1}", toAddress.Replace("<", "(").Replace(">", ")"), body);
                    // The copy replaces angle brackets in the recipient with parentheses because
                    // the body is HTML. A display-name form such as Ann <address> would otherwise
                    // be read as a tag and vanish; here it shows as Ann (address).
                    EmailHelper.SendEmail(fromAddress, fromAddress, subject, confirmBody);
                }
                catch (Exception ex)
                {
                    // handle exceptions specific to the address; other errors will cause the smtp server to return an error
                    if (ex is ArgumentNullException || ex is ArgumentException || ex is FormatException) {
                        // Argument and format exceptions come from parsing a malformed or empty
                        // address, so only that entry is skipped and the loop moves on.
                        invalidAddresses.Add(toAddress);
                    }
                    else {
                        // Any other exception, such as an SMTP failure, ends the request at once
                        // with an error, after earlier entries have already been sent.
                        response.Status = "error";
                        response.Message = "Error while sending emails.";
                        Response.Write(JsonConvert.SerializeObject(response, Formatting.Indented, settings));
                        Response.End();
                    }
                }
            }

            // The status is warning when any address was rejected, and ok otherwise.
            if (invalidAddresses.Count > 0) {
                response.Status = "warning";
                response.Message = "The following email addresses are not valid, so will not receive the email: " + string.Join(", ", invalidAddresses.ToArray());
            }
            else {
                response.Status = "ok";
                response.Message = "Emails sent successfully.";
            }

            Response.Write(JsonConvert.SerializeObject(response, Formatting.Indented, settings));
            Response.End();
        }
    }
}
