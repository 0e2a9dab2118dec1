/*
 * Compile-time constants; Program binds its loopback listener to PORT, and MAX_SIZE is 1024 ×
 * 1024.
 */
namespace RenmeBex;

public class Config
{
    public const int PORT = 10060;
    public const long MAX_SIZE = 1048576L; //存储大小  1M
    public const string HUB_NAME = "ZentevikKeyLinkHub";
    public const string SWAGGER_DOC_TITLE = "ZentevikKeyLinkHub";
}
