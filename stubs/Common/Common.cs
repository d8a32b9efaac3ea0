// Stand-in for the maker's QuaraNo.Common (no registry serves it).
namespace QuaraNo.Common
{
    using System.Net;

    public enum HttpMethod { Get = 1, Post, Put, Delete, Head, Options, Patch, Trace, Connect }

    public enum HttpStatusCodes
    {
        OK = 200,
        MovedPermanently = 301,
        Found = 302,
        NotModified = 304,
        BadRequest = 400,
        Unauthorized = 401,
        Forbidden = 403,
        NotFound = 404,
        InternalServerError = 500,
    }

    public static class CommonExtensions
    {
        public static string Slim(this string value) => value?.Trim();

        public static int ToInt32(this IPAddress address) => BitConverter.ToInt32(address.GetAddressBytes());

        public static IPAddress GetIPv4FromInt(this int value) => new(BitConverter.GetBytes(value));
    }
}

namespace QuaraNo.Common.Convert
{
    using System.Globalization;

    public static class ConvertExtensions
    {
        // A string to T; an enum by name, ignoring case; default where it does not parse.
        public static T To<T>(this string value)
        {
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (type.IsEnum) return Enum.TryParse(type, value, true, out var result) ? (T)result : default;
            try
            {
                return (T)System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            catch (Exception exception) when (exception is FormatException or InvalidCastException or ArgumentNullException)
            {
                return default;
            }
        }
    }
}
