using System;

namespace PriroTix.UI.Services
{
    /// <summary>
    /// What a view model's service call came to: the service's answer, whether the caller may use
    /// it, and the exception that ended the call, if any.
    /// </summary>
    public abstract class ApiResponse
    {
        public bool IsValid { get; set; }

        public Exception Exception { get; set; }

        public abstract ServiceResponse ServiceResponse { get; }

        public bool IsCancelled => Exception is OperationCanceledException;

        public bool IsConnectivityError => Exception is ConnectivityException;
    }

    /// <summary>
    /// A call whose Data is the answer's own data.
    /// </summary>
    public class ApiResponse<T> : ApiResponse
    {
        private T m_Data;
        private bool m_DataIsSet;

        public DataResponse<T> DataResponse { get; set; }

        /// <summary>The data set by the caller, else the answer's own (callers read it without setting it).</summary>
        public T Data
        {
            get => m_DataIsSet || DataResponse == null ? m_Data : DataResponse.Data;
            set
            {
                m_Data = value;
                m_DataIsSet = true;
            }
        }

        public override ServiceResponse ServiceResponse => DataResponse;
    }

    /// <summary>
    /// A call whose Data (TData) is made from the answer's data (TResponse).
    /// </summary>
    public class ApiResponse<TResponse, TData> : ApiResponse
    {
        public DataResponse<TResponse> DataResponse { get; set; }

        public TData Data { get; set; }

        public override ServiceResponse ServiceResponse => DataResponse;
    }
}
