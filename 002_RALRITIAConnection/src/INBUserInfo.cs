/*
 * Describes a stored login: user identity and contact fields, access and refresh tokens, a folder
 * path, and whether it was the last login.
 */
namespace RALRITIA.Connection
{
    public interface INBUserInfo
    {
        string folder_path { get; set; }

        bool isLastLogin { get; set; }

        /// <summary>
        /// 刷新令牌
        /// </summary>
        string rtoken { get; set; }

        /// <summary>
        /// 访问令牌
        /// </summary>
        string token { get; set; }

        string true_name { get; set; }

        string user_id { get; set; }

        string user_name { get; set; }

        string user_tel { get; set; }

        string ToString();
    }
}
