#!/usr/bin/env bash
# Starts welmeZo on this machine's stand-ins: builds if needed, starts the vendor stand-in (stubs/vendor), runs the
# program with the given arguments and standard input (the host input), and stops the stand-in when it ends.
#   stubs/start.sh [arguments]
# WELMEZO_WWW names an extra folder that the vendor stand-in serves before stubs/vendor/www.
set -u
here=$(cd "$(dirname "$0")" && pwd)
top=$(dirname "$here")
app="$top/src/bin/welmezo.app/welmezo"
vendor="$here/vendor/bin/vendor.dll"
if [ ! -x "$app" ] || [ ! -f "$vendor" ]; then
  dotnet build "$top/src/welmezo.csproj" -nologo -v q >&2 && dotnet build "$here/vendor/vendor.csproj" -nologo -v q >&2 || exit 1
fi
run=$(mktemp -d "${TMPDIR:-/tmp}/welmezo-run.XXXXXX")
dotnet "$vendor" ${WELMEZO_WWW:+--www "$WELMEZO_WWW"} --www "$here/vendor/www" --ca "$run/ca.pem" --port "$run/port" --posts "$run/posted" &
vendor_pid=$!
trap 'kill $vendor_pid 2>/dev/null; wait $vendor_pid 2>/dev/null' EXIT
for _ in $(seq 1 200); do [ -f "$run/port" ] && break; sleep 0.05; done
[ -f "$run/port" ] || { echo "start: the vendor stand-in did not start" >&2; exit 1; }
export http_proxy="http://127.0.0.1:$(cat "$run/port")" https_proxy="http://127.0.0.1:$(cat "$run/port")"
export SSL_CERT_FILE="$run/ca.pem" PATH="$here/bin:$PATH"
locale=()
case "${LC_ALL:-${LANG:-}}" in ""|C|C.*|POSIX) locale=(LANG=en_US.UTF-8 LC_ALL=en_US.UTF-8) ;; esac
env "${locale[@]}" "$app" "$@"
