/*
 * Stand-in for the maker's package Obrolia.Tools.Api, which no registry serves: the members that
 * the heartbeat calls. Update sends the entity as JSON to {url}/{entity.Type}/{action} and reads the
 * JSON answer; a refused call or an error status is logged and gives null.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;
using Obrolia.Tools.Api.Models;

namespace Obrolia.Tools.Api.Models
{
    public interface IEntityAdd
    {
        Enum Type { get; }
    }

    public interface IEntityGet
    {
        int Id { get; }
    }
}

namespace Obrolia.Tools.Api
{
    public interface IAPI
    {
        void Init(IAPI api, string url, bool useLogin, string login, string password);
        TOut Update<TIn, TOut>(TIn entity, string action) where TIn : IEntityAdd where TOut : class;
    }

    public class API : IAPI
    {
        private static readonly HttpClient Client = new HttpClient();
        private string _url;
        private AuthenticationHeaderValue _login;

        public virtual void Init(IAPI api, string url, bool useLogin, string login, string password)
        {
            _url = url.TrimEnd('/');
            _login = useLogin
                ? new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes($"{login}:{password}")))
                : null;
        }

        public virtual TOut Update<TIn, TOut>(TIn entity, string action) where TIn : IEntityAdd where TOut : class
        {
            var request = new HttpRequestMessage(HttpMethod.Post, $"{_url}/{entity.Type}/{action}")
            {
                Content = new StringContent(JsonConvert.SerializeObject(entity), Encoding.UTF8, "application/json")
            };
            request.Headers.Authorization = _login;
            try
            {
                using var response = Client.Send(request);
                if (response.IsSuccessStatusCode)
                    return JsonConvert.DeserializeObject<TOut>(new StreamReader(response.Content.ReadAsStream()).ReadToEnd());
                Serilog.Log.Warning("{Url} answered {Status}", request.RequestUri, (int)response.StatusCode);
            }
            catch (HttpRequestException e)
            {
                Serilog.Log.Warning("{Url} refused the call: {Reason}", request.RequestUri, e.Message);
            }
            return null;
        }
    }
}
