/*
 * Defines a base exception for cloud API failures and one subclass per CloudApiAdapter step, so
 * callers can catch CloudApiException for any failure or a subclass for one step. None carries a
 * message, inner exception or data; the type alone identifies the failing call.
 */
using System;

namespace Torvoza.Galtenix.Revit.Cloud
{
    public class CloudApiException : Exception
    {
        public CloudApiException()
        {
        }
    }

    public class TokenFetchingException : CloudApiException
    {
        public TokenFetchingException()
        {
        }
    }

    public class GetBucketException : CloudApiException
    {
        public GetBucketException()
        {
        }
    }

    public class CreateBucketException : CloudApiException
    {
        public CreateBucketException()
        {
        }
    }

    public class UploadException : CloudApiException
    {
        public UploadException()
        {
        }
    }

    public class SetReferenceException : CloudApiException
    {
        public SetReferenceException()
        {
        }
    }

    public class RegisterException : CloudApiException
    {
        public RegisterException()
        {
        }
    }
}
