// Stand-in for the AWS Mobile SDK for Unity's Amazon.Runtime: a call's result, its callback and the service's error.
using System;
using System.Net;

namespace Amazon.Runtime {
	public delegate void AmazonServiceCallback<TRequest, TResponse> (AmazonServiceResult<TRequest, TResponse> result);

	public class AmazonServiceResult<TRequest, TResponse> {
		public TRequest Request { get; private set; }
		public TResponse Response { get; private set; }
		public Exception Exception { get; private set; }

		public AmazonServiceResult (TRequest request, TResponse response, Exception exception) {
			Request = request;
			Response = response;
			Exception = exception;
		}
	}

	public class AmazonServiceException : Exception {
		public string ErrorCode { get; private set; }
		public HttpStatusCode StatusCode { get; private set; }

		public AmazonServiceException (string message, string errorCode, HttpStatusCode statusCode) : base (message) {
			ErrorCode = errorCode;
			StatusCode = statusCode;
		}
	}
}
