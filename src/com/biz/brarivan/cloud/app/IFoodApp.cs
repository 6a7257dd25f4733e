/*
 * Declares the app context: an exception handler, user credentials, string resources and
 * preference lookup.
 */
using System;
using com.biz.brarivan.cloud.model;

namespace com.biz.brarivan.cloud.app
{
    public interface IFoodApp
    {
        void handleException(Exception exc);
        IUserCredentials UserCredentials { get; }
        IResources Resources { get; }
        IPresentationModel PresentationModel { get; }
    }
}
