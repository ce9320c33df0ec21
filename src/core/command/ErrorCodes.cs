/*
 * Numbers command error codes, with NO_ERROR as zero and failure kinds up to 7.
 */
using UnityEngine;

namespace core.command
{
public enum ErrorCodes : int
{
  NO_ERROR = 0,
  TIMEOUT_EXPIRED = 1,
  HTTP_ERROR = 2,
  PARSE_ERROR = 3,
  REQUEST_ERROR = 4,
  INIT_ERROR = 5,
  TERMINATED = 6,
  NO_CONNECTION = 7
}
}
