/*
 * Saves and locates banner and attachment files. They sit in named subfolders ("buckets") under a
 * root path read from app settings, and are served from a matching root URL. New file names come
 * from ids plus the lowercased source extension, so each course has one banner and each submission
 * field has one attachment. All writes go through SaveFile, which logs on as an account configured
 * in app settings for the whole copy and reverts that logon afterwards. Callers get back only the
 * stored file name, which they pass to the URL methods later.
 */
using System;
using System.Web;
using System.IO;
using System.Configuration;
using System.Security.Principal;

namespace CourseRegistration.Helpers
{
    public class FileHelper
    {
        public static string GetBannerUrl(string fileName)
        {
            return GetFileUrl("Banners", fileName);
        }

        /// <summary>
        /// Course 12 uploading "Logo.PNG" becomes "12.png". FileMode.Create in SaveFile overwrites
        /// any earlier banner with the same name.
        /// </summary>
        public static string SaveBanner(int courseId, string fileName, Stream fileContents)
        {
            string extension = ParseFileExtension(fileName);
            string newFileName = string.Format("{0}.{1}", courseId, extension);
            return SaveFile("Banners", newFileName, fileContents);
        }

        /// <summary>
        /// Copies an existing banner under the new course's id, for example "12.png" for course 30
        /// becomes "30.png". It returns an empty string, and writes nothing, when the source file
        /// is not on disk.
        /// </summary>
        public static string DuplicateBanner(int newCourseId, string fileNameToDuplicate)
        {
            string extension = ParseFileExtension(fileNameToDuplicate);
            string newFileName = string.Format("{0}.{1}", newCourseId, extension);

            // see if the original banner file exists
            string sourceFilePath = GetFilePath("Banners", fileNameToDuplicate);
            if (File.Exists(sourceFilePath))
            {
                // The using block closes the source file only after SaveFile has returned, so the
                // read stays open for the whole copy.
                using (Stream sourceContents = File.OpenRead(sourceFilePath))
                {
                    return SaveFile("Banners", newFileName, sourceContents);
                }
            }

            return string.Empty;
        }

        public static string GetAttachmentUrl(string fileName)
        {
            return GetFileUrl("Attachments", fileName);
        }

        /// <summary>
        /// Submission 40, field 7 and "cv.DOCX" give "40-7.docx", so a field keeps only its latest
        /// upload for that submission.
        /// </summary>
        public static string SaveAttachment(int submissionId, int fieldId, string fileName, Stream fileContents)
        {
            string extension = ParseFileExtension(fileName);
            string newFileName = string.Format("{0}-{1}.{2}", submissionId, fieldId, extension);
            return SaveFile("Attachments", newFileName, fileContents);
        }

        /// <summary>
        /// Looks up the logon session type by enum name from configuration. Enum.Parse throws if
        /// the setting is missing or does not name a LogonSessionType member, and that happens
        /// before any impersonation begins.
        /// </summary>
        private static string SaveFile(string bucketName, string fileName, Stream fileContents)
        {
            string filePath = GetFilePath(bucketName, fileName);

            string sessionTypeSetting = ConfigurationManager.AppSettings["ImpersonatorLogonSessionType"];
            LogonSessionType sessionType = (LogonSessionType)Enum.Parse(typeof(LogonSessionType), sessionTypeSetting);

            Impersonator impersonator = new Impersonator(ConfigurationManager.AppSettings["ImpersonatorDomain"], ConfigurationManager.AppSettings["ImpersonatorLogin"], ConfigurationManager.AppSettings["ImpersonatorPassword"], sessionType);
            // Impersonation starts before the file is opened, and the finally block undoes it even
            // when opening or writing throws.
            impersonator.Impersonate();
            try
            {
                using (FileStream fileStream = File.Open(filePath, FileMode.Create, FileAccess.Write))
                {
                    byte[] buffer = new byte[1024];
                    int bytesRead = 0;
                    // Copies 1024 bytes at a time from the stream's current position until Read
                    // returns 0. The caller must therefore pass a stream that has not already been
                    // read to its end.
                    while ((bytesRead = fileContents.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        fileStream.Write(buffer, 0, bytesRead);
                    }
                }
            }
            finally
            {
                impersonator.Undo();
            }

            // Returns only the name, not the full path, because callers build URLs from the name
            // through GetFileUrl.
            return fileName;
        }

        private static string GetFilePath(string bucketName, string fileName)
        {
            string root = System.Configuration.ConfigurationManager.AppSettings["ContentFolderRootPath"];
            // Path.Combine inserts directory separators as needed between the root, the bucket and
            // the file name.
            return Path.Combine(root, bucketName, fileName);
        }

        private static string GetFileUrl(string bucketName, string fileName)
        {
            string root = System.Configuration.ConfigurationManager.AppSettings["ContentFolderRootUrl"];
            // Joins with "/", for example root R, bucket "Banners" and "12.png" give
            // "R/Banners/12.png".
            return string.Format("{0}/{1}/{2}", root, bucketName, fileName);
        }

        /// <summary>
        /// Takes the text after the last dot, lowercased: "a.b.JPG" gives "jpg". "report" has no
        /// dot, and in "report." the dot is the last character, so both give an empty string, which
        /// the callers still format as "12.".
        /// </summary>
        private static string ParseFileExtension(string fileName)
        {
            string extension = string.Empty;

            int index = fileName.LastIndexOf('.');
            int extIndex = index + 1;

            if (index >= 0 && extIndex < fileName.Length)
            {
                extension = fileName.Substring(extIndex, fileName.Length - extIndex).ToLower();
            }

            return extension;
        }
    }
}
