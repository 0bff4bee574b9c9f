namespace RALRITIA.Connection
{
    /// <summary>
    /// Same fields as TemplateUploadRespone, kept as a separate type.
    /// </summary>
    public class TemplateInfo
    {
        /// <summary>
        /// tempId
        /// </summary>
        public string tempId { get; set; }

        /// <summary>
        /// tempName
        /// </summary>
        public string tempName { get; set; }


        /// <summary>
        /// jobId
        /// </summary>
        public string jobId { get; set; }

        /// <summary>
        /// md5
        /// </summary>
        public string md5 { get; set; }

        /// <summary>
        /// tempExtension
        /// </summary>
        public string tempExtension { get; set; }

        /// <summary>
        /// tempSize
        /// </summary>
        public string tempSize { get; set; }

        /// <summary>
        /// authorId
        /// </summary>
        public string authorId { get; set; }

        /// <summary>
        /// previewStatus
        /// </summary>
        public int previewStatus { get; set; }

        /// <summary>
        /// tempStatus
        /// </summary>
        public int tempStatus { get; set; }

        /// <summary>
        /// nosBucketName
        /// </summary>
        public string nosBucketName { get; set; }

        /// <summary>
        /// nosObjId
        /// </summary>
        public string nosObjId { get; set; }

        /// <summary>
        /// createTs
        /// </summary>
        public long createTs { get; set; }

        /// <summary>
        /// modifyTs
        /// </summary>
        public long modifyTs { get; set; }
    }
}
