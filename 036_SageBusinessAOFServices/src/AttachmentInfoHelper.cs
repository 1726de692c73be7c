using System;
using System.IO;
using Sage.Diagnostics;

namespace Sage.Business.AOF.Services
{
    public static class AttachmentInfoHelper 
    {
        /// <summary>
        /// A missing file gives "" and default(DateTime) rather than an exception.
        /// </summary>
        public static AttachmentInfo GetAttachmentInfo(string fullFilePath)
        {
            ArgumentValidator.ValidateNonEmptyString(fullFilePath, "fullFilePath", "AttachmentInfoHelper.GetAttachmentInfo");

            //gather the file information
            string fileName = "";
            DateTime modifiedTime = new DateTime();
            if (File.Exists(fullFilePath))
            {
                fileName = System.IO.Path.GetFileName(fullFilePath);
                // The value is local time, not UTC.
                modifiedTime = File.GetLastWriteTime(fullFilePath);//this gets the local time
            }

            return new AttachmentInfo(fileName, modifiedTime); //It may still not have been found
        }

        public static bool IsAttachmentValid(AttachmentInfo info)
        {
            ArgumentValidator.ValidateNonNullReference(info, "info", "AttachmentInfoHelper.IsAttachmentValid");
            // default(DateTime) equals DateTime.MinValue, so a missing file is reported as
            // invalid.
            return info.FileModifiedDateTime != DateTime.MinValue; //min value is returned when the file info cannot be determined
        }
    }
}
