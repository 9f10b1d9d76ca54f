using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace FolderMonitor.Engine.Infrastructure
{
    public static class Extensions
    {
        /// <summary>
        /// The name of the per-user folder: the SHA-256 of the text, as hexadecimal.
        /// </summary>
        public static string GetHashString(this string text)
        {
            using (var sha = SHA256.Create())
            {
                return ToHex(sha.ComputeHash(Encoding.UTF8.GetBytes(text)));
            }
        }

        /// <summary>
        /// The MD5 of the text, as hexadecimal: the name the per-user folder had before.
        /// </summary>
        public static string MD5(string text)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                return ToHex(md5.ComputeHash(Encoding.UTF8.GetBytes(text)));
            }
        }

        private static string ToHex(byte[] bytes)
        {
            return string.Concat(bytes.Select(b => b.ToString("x2")));
        }

        public static IEnumerable<FileInfo> NotHidden(this IEnumerable<FileInfo> files)
        {
            var platformServices = Root.Container.Resolve<IPlatformServices>();
            return files.Where(platformServices.IsFileNotHiddenOrSystem);
        }

        public static void Each<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }

        /// <summary>
        /// The member a lambda such as () => x.Name reads.
        /// </summary>
        public static MemberInfo GetMemberInfo(this Expression expression)
        {
            var body = expression is LambdaExpression lambda ? lambda.Body : expression;
            if (body is UnaryExpression unary)
            {
                body = unary.Operand;
            }
            return ((MemberExpression)body).Member;
        }

        public static bool IsUNCPath(this FileInfo fileInfo)
        {
            return Uri.TryCreate(fileInfo.FullName, UriKind.Absolute, out var uri) && uri.IsUnc;
        }
    }
}
