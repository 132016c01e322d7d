using System;
using System.Collections.Generic;
using System.Net;
using Microsoft.Extensions.DependencyInjection;
using Torritix.SupportAssist.Client.RestFramework;

// Fetches the URL given as the argument and prints the error code, the status code and the body.
IRestClient restClient = new ServiceCollection().AddRestClient().BuildServiceProvider().GetRequiredService<IRestClient>();
string body = restClient.GetResponseString(args[0], new Dictionary<string, string>(), null, out string errorCode, out HttpStatusCode statusCode);
Console.WriteLine($"Error code: {errorCode}");
Console.WriteLine($"Status code: {statusCode}");
Console.WriteLine(body);
