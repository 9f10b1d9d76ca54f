#!/bin/bash
# Starts the small stand-in for the notebook web service that FolderMonitor talks to, which cannot
# be had here, with the access key and password the program signs with (WindowsPlatformServices).
# As root it first runs setup-hosts.sh and serves https://127.0.0.1:443 for the program's fixed host
# names, and always http://127.0.0.1:$HTTP_PORT (5080). NO_HTTPS=1, or not root: http only.
# It builds the service when needed and runs it in the foreground; extra arguments go to the
# service (e.g. --SignInEmail alice@example.org --MaxUploadBytes 1000000 --DataFile other.json).
set -euo pipefail
HERE="$(cd "$(dirname "$0")" && pwd)"
HTTP_PORT="${HTTP_PORT:-5080}"
STORAGE="${STORAGE:-/tmp/notebook-service-files}"
export CERT_DIR="${CERT_DIR:-/var/tmp/notebook-service-stand-in/certs}"
DLL="$HERE/bin/Release/net10.0/NotebookService.dll"

if [ ! -f "$DLL" ] || [ -n "$(find "$HERE" -maxdepth 1 -type f \( -name '*.cs' -o -name '*.csproj' -o -name '*.props' -o -name users.json \) -newer "$DLL")" ]; then
  dotnet build "$HERE/NotebookService.csproj" -c Release -nologo -v quiet >&2
fi

URLS="http://127.0.0.1:$HTTP_PORT"
TLS=()
if [ "${NO_HTTPS:-}" != 1 ] && [ "$(id -u)" = 0 ]; then
  bash "$HERE/setup-hosts.sh"
  URLS="https://127.0.0.1:443;$URLS"
  TLS=(--Kestrel:Certificates:Default:Path "$CERT_DIR/server.pfx" --Kestrel:Certificates:Default:Password notebook-stand-in)
fi
echo "start.sh: notebook service stand-in on $URLS; uploads stored as $STORAGE/<notebook id>/<entry id>_<file name>"
exec dotnet "$DLL" --AccessKey YOUR_SERVICE_ACCESS_KEY --AccessPassword YOUR_SERVICE_ACCESS_PASSWORD \
  --urls "$URLS" --Storage "$STORAGE" "${TLS[@]}" "$@"
