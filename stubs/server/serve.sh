#!/bin/bash
# The asset and paytable server: serves this folder on 127.0.0.1, port $1 (default 8000).
exec python3 -m http.server --bind 127.0.0.1 "${1:-8000}" --directory "$(dirname "$0")"
