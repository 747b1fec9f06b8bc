using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Web;
using System.Web.Mvc;
using Microsoft.Web.Infrastructure.DynamicValidationHelper;

namespace GalaxyBackEnd
{
    // Stands in for MVC's FormValueProviderFactory. Under Mono, Request.Unvalidated.Form is validated too once
    // request validation has begun, so [AllowHtml] fields were refused; this factory reads them from the form as
    // it came in, and every other field still through the validated Request.Form.
    public class UnvalidatedFormValueProviderFactory : ValueProviderFactory
    {
        public override IValueProvider GetValueProvider(ControllerContext controllerContext)
        {
            Func<NameValueCollection> unvalidatedForm, unvalidatedQueryString;
            ValidationUtility.GetUnvalidatedCollections(HttpContext.Current, out unvalidatedForm, out unvalidatedQueryString);
            return new NameValueCollectionValueProvider(controllerContext.HttpContext.Request.Form, unvalidatedForm(), CultureInfo.CurrentCulture);
        }
    }
}
