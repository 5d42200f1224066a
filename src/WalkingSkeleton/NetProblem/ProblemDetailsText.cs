using System;
using UnityEngine;

namespace WalkingSkeleton.NetProblem
{
    /// <summary>
    /// The player-facing text of an application/problem+json response body.
    /// </summary>
    public static class ProblemDetailsText
    {
        [Serializable]
        private sealed class ProblemDetails
        {
            public string title;
            public string detail;
        }

        // The detail (this occurrence, in words) is preferred over the title; null when the body is
        // not a problem object or names neither.
        public static string Extract(string body)
        {
            if (string.IsNullOrWhiteSpace(body) || !body.TrimStart().StartsWith("{", StringComparison.Ordinal))
            {
                return null;
            }

            ProblemDetails problem;
            try
            {
                problem = JsonUtility.FromJson<ProblemDetails>(body);
            }
            catch (ArgumentException)
            {
                return null;
            }

            if (problem == null)
            {
                return null;
            }

            if (!string.IsNullOrWhiteSpace(problem.detail))
            {
                return problem.detail.Trim();
            }

            return string.IsNullOrWhiteSpace(problem.title) ? null : problem.title.Trim();
        }
    }
}
