/*
 * Checks that AddService, as wired by TestHost.Build, resolves each service contract to its
 * expected implementation from a fresh scope of a newly built provider. Assert.IsType needs the
 * exact type, so a subclass or wrapper registered in its place fails the test. The e-mail service
 * is only checked to resolve, not for its type.
 */
using CybeVel.Contract;
using CybeVel.Implementation;
using Microsoft.Extensions.DependencyInjection;
using System;
using Xunit;

namespace CybeVel.Tests
{
    public class RegistrationTests
    {
        [Fact]
        public void AddServiceResolvesEveryServiceInAScope()
        {
            // A separate provider is built so that this check does not depend on the shared one,
            // and services are taken from a scope as a request would take them.
            var scope = TestHost.Build().CreateScope().ServiceProvider;
            var expected = new (Type contract, Type implementation)[]
            {
                (typeof(ISiteSettingsService), typeof(SiteSettingsService)),
                (typeof(ICurrentUserService), typeof(CurrentUserService)),
                (typeof(IBlogCategoryService), typeof(BlogCategoryService)),
                (typeof(IBlogService), typeof(BlogService)),
                (typeof(IAboutUsService), typeof(AboutUsService)),
                (typeof(ICmsService), typeof(CmsService)),
                (typeof(ISliderMasterService), typeof(SliderMasterService)),
                (typeof(ICmsTabService), typeof(CmsTabService)),
                (typeof(IFaqService), typeof(FaqService)),
                (typeof(IDashboardService), typeof(DashboardService)),
                (typeof(ICmsMenuService), typeof(CmsMenuService)),
                (typeof(IFaqCategoryService), typeof(FaqCategoryService)),
                (typeof(ISitemapService), typeof(SitemapService)),
                (typeof(IRoleService), typeof(RoleService)),
                (typeof(IUserService), typeof(UserService)),
            };
            foreach (var (contract, implementation) in expected)
            {
                // GetRequiredService throws if a contract is not registered, so a missing
                // registration also fails here.
                Assert.IsType(implementation, scope.GetRequiredService(contract));
            }
            Assert.NotNull(scope.GetRequiredService<EmailSender.IEmailService>());
        }
    }
}
