#!/usr/bin/env bash
# Builds CourseRegistration and starts all it needs on this machine, in the background:
# the SQL Server stand-in (127.0.0.1:1433), an SMTP server (127.0.0.1:25), the sign-in stand-in
# (127.0.0.1:8081), the site under mono-fastcgi-server4 (127.0.0.1:9000) behind nginx
# (http://127.0.0.1:8080/). Usage: ./start.sh [Development|Testing|Production]; ./stop.sh stops it.
set -euo pipefail
cd "$(dirname "$0")"
root=$(pwd)
run=$root/.run
environment=${1:-Development}

missing=()
for pair in mono:mono-devel fastcgi-mono-server4:mono-fastcgi-server4 nginx:nginx gcc:gcc; do
  command -v "${pair%%:*}" >/dev/null || missing+=("${pair#*:}")
done
/usr/bin/python3 -c 'import aiosmtpd' 2>/dev/null || missing+=(python3-aiosmtpd)
if [ ${#missing[@]} -gt 0 ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${missing[@]}" >/dev/null
fi

"$root/stop.sh" >/dev/null 2>&1 || true
mkdir -p "$run" src/Content/Banners src/Content/Attachments

dotnet build src/CourseRegistration.csproj -nologo -v q
dotnet build stubs/SqlServer/SqlServer.csproj -nologo -v q
gcc -shared -fPIC -o stubs/logon/liblogon.so stubs/logon/logon.c

cat > src/Environment.config <<XML
<appSettings>
  <add key="RuntimeEnvironment" value="$environment" />
</appSettings>
XML

start() {
  local name=$1; shift
  nohup "$@" > "$run/$name.log" 2>&1 &
  echo $! > "$run/$name.pid"
}

wait_for_port() {
  for _ in $(seq 1 120); do
    (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null && return 0
    sleep 0.5
  done
  echo "nothing answers on port $1" >&2
  return 1
}

start sqlserver dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll 1433 src/App_Data/CourseRegistration.db src/App_Data/Schema.sql
start smtp /usr/bin/python3 -u -m aiosmtpd -n -l 127.0.0.1:25
start authservice python3 stubs/AuthService/authservice.py 8081
(cd src && MONO_IOMAP=all LD_LIBRARY_PATH="$root/stubs/logon" start fastcgi fastcgi-mono-server4 "/applications=/:$root/src" /socket=tcp:127.0.0.1:9000)

cat > "$run/nginx.conf" <<CONF
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events {}
http {
    access_log $run/nginx-access.log;
    client_max_body_size 20m;
    client_body_temp_path $run/nginx-body;
    fastcgi_temp_path $run/nginx-fastcgi;
    server {
        listen 127.0.0.1:8080;
        root $root/src;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:9000;
        }
    }
}
CONF
nginx -c "$run/nginx.conf"

wait_for_port 1433
wait_for_port 25
wait_for_port 8081
wait_for_port 9000
wait_for_port 8080
echo "CourseRegistration ($environment) is at http://127.0.0.1:8080/Login.aspx"
