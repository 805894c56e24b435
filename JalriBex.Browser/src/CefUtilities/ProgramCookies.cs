/*
 * Looks up one cookie by name among those CEF's global cookie manager holds for a URL, including
 * HTTP-only ones. It passes the cookie to the caller's delegate, either to read its value or to
 * inspect it and choose to delete it. Both entry points return false when the visit cannot start,
 * and the delegate runs at most once.
 */
using System;
using Xilium.CefGlue;

namespace JalriBex.Browser.CefUtilities {
	internal sealed class ProgramCookies {
		public static bool ReadCookie(string url, string cookieName, ReadCookieValue callback) {
			return CefCookieManager.GetGlobal(null).VisitUrlCookies(url, true, new CookieReader(cookieName, callback));
		}
		public static bool EditCookie(string url, string cookieName, EditCookieValue callback) {
			return CefCookieManager.GetGlobal(null).VisitUrlCookies(url, true, new CookieEditor(cookieName, callback));
		}
		class CookieReader: CefCookieVisitor {
			private string cookieName;
			private ReadCookieValue callback;
			public CookieReader(string cookieName, ReadCookieValue callback) {
				this.cookieName = cookieName;
				this.callback = callback;
			}
			/// <summary>
			/// The name match is exact and case-sensitive. Returning false after the first match
			/// stops the visit, so with duplicate names only the first visited cookie reaches the
			/// callback.
			/// </summary>
			protected override bool Visit(CefCookie cookie, int count, int total, out bool delete) {
				delete = false;
				if(cookie.Name.Equals(cookieName)) {
					callback(cookie.Value);
					return false;
				}
				return true; // true - continue; false - break
			}
		}
		class CookieEditor: CefCookieVisitor {
			private string cookieName;
			private EditCookieValue callback;
			public CookieEditor(string cookieName, EditCookieValue callback) {
				this.cookieName = cookieName;
				this.callback = callback;
			}
			protected override bool Visit(CefCookie cookie, int count, int total, out bool delete) {
				delete = false;
				if(cookie.Name.Equals(cookieName)) {
					// The delegate sets delete itself, and CEF removes the cookie when it comes
					// back true.
					callback(cookie, out delete);
					return false;
				}
				return true;
			}
		}
	}
}
